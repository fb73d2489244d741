/*
 * Overwrites path with content and creates the folder first when the path names one; each part
 * split on '\n' becomes its own line.
 */
using System.IO;

public class CreateFile
{
    /// <summary>
    /// 按行写入文件，没有文件夹时创建
    /// </summary>
    public void WriteFileByLine(string path, string content)
    {
        string folder = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(folder))
            Directory.CreateDirectory(folder);
        using (StreamWriter sw = new StreamWriter(path, false))
        {
            foreach (string line in content.Split('\n'))
                sw.WriteLine(line);
        }
    }
}
