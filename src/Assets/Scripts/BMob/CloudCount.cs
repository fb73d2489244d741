using System;

/// <summary>
/// 云存档次数
/// </summary>
[Serializable]
public class CloudCount
{
    public int maxSave;             //最大存档次数
    public int currentSave;         //已存档次数
    public int maxDownLoad;         //最大读档次数
    public int currentDownLoad;     //已读档次数
}
