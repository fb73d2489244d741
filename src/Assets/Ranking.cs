/*
 * Shows a paged leaderboard built from one text blob. Open decrypts the string it receives through
 * EncryptionCode.DecryptionRank, keeps it in rankText and draws page 1. Page splits that text into
 * five category sections, picks one by ranktype, parses its JSON records into RankPlayer objects
 * and fills up to twelve RankItem rows under Ranklist. Start wires the paging buttons to Page, and
 * the category buttons to HelloBmob.manager.GetRank. Open must run before any paging button is
 * used, because Page reads rankText.
 */
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Ranking : MonoBehaviour
{
    /// <summary>
    /// One-based page number; Page keeps it between 1 and 9.
    /// </summary>
    public int currentPage;

    /// <summary>
    /// Chooses both the section of rankText and the RankPlayer field shown as the score; nothing in
    /// this class assigns it.
    /// </summary>
    public RankType ranktype;

    string rankText;

    void Start()
    {
        // Up, Down, First and Last pass codes 1 to 4 to Page; Up goes back one page and Down goes
        // forward one.
        transform.Find("Up").GetComponent<Button>().onClick.AddListener(() =>
        {

            Page(1);
        });
        transform.Find("Down").GetComponent<Button>().onClick.AddListener(() =>
        {
            Page(2);
        });
        transform.Find("First").GetComponent<Button>().onClick.AddListener(() =>
        {
            Page(3);
        });
        transform.Find("Last").GetComponent<Button>().onClick.AddListener(() =>
        {
            Page(4);
        });
        // These buttons only send a request through HelloBmob.manager; they neither change
        // ranktype nor redraw the rows here.
        transform.Find("Rank1").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelloBmob.manager.GetRank(RankType.RankLevel);
        });
        transform.Find("Rank2").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelloBmob.manager.GetRank(RankType.RankCe);
        });
        transform.Find("Rank3").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelloBmob.manager.GetRank(RankType.RankAnswer);
        });
        transform.Find("Rank4").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelloBmob.manager.GetRank(RankType.RankPVP);
        });
        transform.Find("Rank5").GetComponent<Button>().onClick.AddListener(() =>
        {
            HelloBmob.manager.GetRank(RankType.RankEndless);
        });
    }

    /// <summary>
    /// Moves currentPage by the given code, then redraws all twelve row slots from a fresh parse of
    /// rankText, so changes made to parsed players never carry over between calls.
    /// </summary>
    void Page(int pagetype)
    {
        switch (pagetype)
        {
            case 1:
                currentPage--;
                break;
            case 2:
                currentPage++;
                break;
            case 3:
                currentPage = 1;
                break;
            case 4:
                currentPage = 9;
                break;
        }
        // An Up press on page 1 yields 0, and the clamp puts it back to 1.
        currentPage = Mathf.Clamp(currentPage, 1, 9);

        // Each page covers twelve ranks: page 3 gives start 24 and end 36, and page 9 gives start
        // 96 with end cut to 100 below, so at most 100 ranks can be shown.
        int start = (currentPage - 1) * 12;
        int end = start + 12;
        if (currentPage >= 9 || end > 199)
        {
            end = start + 4;
        }
        int index = 0;

        if (start < 0)
        {
            start = 0;
        }

        string score = string.Empty;
        // Sections are separated by "#######" in the order level, ce, answer, PVP, endless, and
        // the text needs enough sections for the index picked below.
        string[] lists = Regex.Split(rankText, "#######", RegexOptions.IgnoreCase);
        string list = string.Empty;
        switch (ranktype)
        {
            case RankType.RankLevel:
                list = lists[0];
                break;
            case RankType.RankCe:
                list = lists[1];
                break;
            case RankType.RankAnswer:
                list = lists[2];
                break;
            case RankType.RankPVP:
                list = lists[3];
                break;
            case RankType.RankEndless:
                list = lists[4];
                break;
        }
        List<RankPlayer> inRankPlayers = new List<RankPlayer>();
        // Records inside a section are separated by "PPP"; pieces of 20 characters or fewer, such
        // as empty splits, are skipped and never parsed.
        string[] entries = Regex.Split(list, "PPP", RegexOptions.IgnoreCase);
        foreach (var item in entries)
        {
            if (item.Length > 20)
            {
                inRankPlayers.Add(JsonUtility.FromJson(item, typeof(RankPlayer)) as RankPlayer);
            }
        }

        List<string> nickname = new List<string>();
        // index names the RankItem child, counting from 1, while i is the zero-based position in
        // the parsed list.
        for (int i = start; i < end; i++)
        {
            index++;
            if (i < inRankPlayers.Count)
            {
                var mb = inRankPlayers[i];
                // A record that parses to null is shown as a player built from a new Player.
                if (mb == null)
                {
                    mb = new RankPlayer(new Player());
                }
                switch (ranktype)
                {
                    case RankType.RankLevel:
                        score = mb.level.ToString();
                        break;
                    case RankType.RankCe:
                        score = mb.ce.ToString();
                        break;
                    case RankType.RankAnswer:
                        score = mb.answerScore.ToString();
                        break;
                    case RankType.RankPVP:
                        score = mb.pvpScore.ToString();
                        break;
                    case RankType.RankEndless:
                        score = mb.endlessScore.ToString();
                        break;
                }

                // Old listeners are removed so that repeated paging leaves one handler per row; mb
                // is declared inside the loop, so each handler copies its own player's id.
                transform.Find("Ranklist/RankItem" + index).GetComponent<Button>().onClick.RemoveAllListeners();
                transform.Find("Ranklist/RankItem" + index).GetComponent<Button>().onClick.AddListener(() =>
                {
                    HelloBmob.manager.Copy(mb.id);
                });

                // The displayed rank is one-based: an i of 24 shows 25.
                transform.Find("Ranklist/RankItem" + index + "/Level").GetComponent<Text>().text = (i + 1).ToString();

                // Values of 200 or above load from icon/Girl/ and lower ones from icon/Boy/; if
                // the sprite is missing, ps/icon is used.
                Sprite sp = Resources.Load<Sprite>((mb.iconpath >= 200 ? "icon/Girl/" : "icon/Boy/") + mb.iconpath);
                if (sp == null)
                {
                    sp = Resources.Load<Sprite>("ps/icon");
                }
                transform.Find("Ranklist/RankItem" + index + "/Icon").GetComponent<Image>().sprite = sp;

                // Repeated names on one page are made distinct: a second "Shadowfox" at i 30
                // becomes "Sha[30]", while names of four characters or fewer keep their full text
                // before the suffix.
                if (nickname.Contains(mb.nickname))
                {
                    if (mb.nickname.Length > 4)
                    {
                        mb.nickname = mb.nickname.Substring(0, 3);
                    }
                    mb.nickname += "[" + i + "]";
                }
                nickname.Add(mb.nickname);

                transform.Find("Ranklist/RankItem" + index + "/Name").GetComponent<Text>().text = mb.nickname;
                transform.Find("Ranklist/RankItem" + index + "/Art").GetComponent<Text>().text = mb.artstr;
                // The score is parsed as a float and truncated, so "1234.7" shows 1234.
                transform.Find("Ranklist/RankItem" + index + "/Grade").GetComponent<Text>().text = ((int)float.Parse(score)).ToString();

                transform.Find("Ranklist/RankItem" + index).gameObject.SetActive(true);
            }
            else
            {
                // Slots past the end of the parsed list are hidden.
                Transform tran = transform.Find("Ranklist/RankItem" + index);
                if (tran != null)
                {
                    tran.gameObject.SetActive(false);
                }
            }
        }
        // On page 9, end is 100 and 100 % 12 is 4, so slots 5 to 12 are hidden here.
        if (end % 12 != 0)
        {
            for (int i = end; i < 12 + start; i++)
            {
                index++;
                transform.Find("Ranklist/RankItem" + index).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 打开排行榜
    /// </summary>
    public void Open(string str)
    {
        gameObject.SetActive(true);
        rankText= EncryptionCode.DecryptionRank(str);
        Page(3);
    }
}
