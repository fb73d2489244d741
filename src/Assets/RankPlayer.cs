/*
 * Snapshot of a player's leaderboard fields, copied from a Player in the constructor;
 * HelloBmob.SaveGame uploads it under the player's id, and GetRank reads the rows back and sorts
 * them.
 */
using System;

/// <summary>
/// 排行榜数据
/// </summary>
[Serializable]
public class RankPlayer
{
    public string id;
    public string nickname;
    public string artstr;
    public float level;
    public float ce;
    public float answerScore;
    public float pvpScore;
    public float endlessScore;
    public int iconpath;

    public RankPlayer(Player player)
    {
        id = player.id;
        nickname = player.nickName;
        artstr = player.artstr;
        level = player.level;
        ce = player.ce;
        answerScore = player.answerScore;
        pvpScore = player.pvpScore;
        endlessScore = player.endlessScore;
        iconpath = player.iconpath;
    }
}
