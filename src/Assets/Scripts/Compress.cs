/*
 * Round-trips a bundled text resource through EncryptionCode, writing each stage to disk for
 * comparison; Write saves given content to a numbered text file.
 */
using UnityEngine;

public class Compress
{
	public static void Crea()
	{
		CreateFile c = new CreateFile();
        string str = Resources.Load<TextAsset>("爱的就是你").text;
        c.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA1.txt", str);
		
		string str2 = EncryptionCode.EncryptionRank(str);
		c.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA2.txt", str2);
		
		str2 = EncryptionCode.DecryptionRank(str2);
		c.WriteFileByLine(@"C:\Users\Administrator\Documents\AAA3.txt", str2);
		// Logs true only when decryption restores the original text.
		Debug.Log(str2 == str);
	}
	
	public static void Write(int path, string content)
	{
		CreateFile c = new CreateFile();
		c.WriteFileByLine(@"C:\Users\Administrator\Documents\NewFILE\AAA" + path +".txt", content);
	}
}
