/*
 * Runs a settings panel whose risky actions need a repeat click. LogUGUI stores the name of the
 * currently selected UI object in previousExitState. Cloud save, cloud read and Exit act only when
 * that stored name matches the button being clicked; otherwise they record the click and show a
 * warning tip. Sign, Help and ClearAll also record their clicks, so pressing them in between
 * cancels a pending confirmation. ClearAll reuses a shared dialog that wipes PlayerPrefs only
 * after the user types a fixed phrase.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Setting : MonoBehaviour
{
    /// <summary>
    /// Name of the last button recorded by LogUGUI; an empty value means no confirmation is
    /// pending.
    /// </summary>
    string previousExitState;

    /// <summary>
    /// Every call adds listeners again, so this should run only once; the panel is hidden at the
    /// end of the method.
    /// </summary>
    public void Init()
    {
        transform.Find("Sign").GetComponent<Button>().onClick.AddListener(Sign);
        transform.Find("Help").GetComponent<Button>().onClick.AddListener(Help);
        transform.Find("Exit").GetComponent<Button>().onClick.AddListener(() =>
        {
            Exit();
        });
        transform.Find("ClearAll").GetComponent<Button>().onClick.AddListener(ClearAll);
        transform.Find("Cloud").GetComponent<Button>().onClick.AddListener(() =>
        {
            bool canDo = false;
            // A second click on the same button confirms; the state is cleared afterwards, so the
            // next save needs two clicks again.
            if (!string.IsNullOrEmpty(previousExitState) && previousExitState == EventSystem.current.currentSelectedGameObject.name)
            {
                canDo = true;
            }

            if (canDo)
            {
                previousExitState = string.Empty;
                UIManager.manager.SaveGame(true);
            }
            else
            {
                LogUGUI();
                HelloBmob.manager.ShowTip("为防止失误操作请关闭此窗口再次点击\n存档为备份游戏数据，每人可以存档200次，每周一签到时重置次数", false);
            }
        });
        transform.Find("ReadCloud").GetComponent<Button>().onClick.AddListener(() =>
        {
            bool canDo = false;
            if (!string.IsNullOrEmpty(previousExitState) && previousExitState == EventSystem.current.currentSelectedGameObject.name)
            {
                canDo = true;
            }

            if (canDo)
            {
                previousExitState = string.Empty;
                HelloBmob.manager.ReadGame();
            }
            else
            {
                LogUGUI();
                // When TEST returns true, the click is still recorded but no tip or overlay is
                // shown.
                if (!HelloBmob.manager.TEST())
                {
                    HelloBmob.manager.ShowTip("为防止失误操作请关闭此窗口再次点击\n读档功能，每人只有一次机会且不会恢复，后台会有2次读档机会，以防止刷机、换机、设备损坏等特殊情况，需要截图自己的属性页面找群主操作\n\n\n<color=yellow>此页面5秒钟后恢复正常</color>", false);
                    // Starts WaitTip to cover the UI for five seconds while the tip is up.
                    StartCoroutine(WaitTip());
                }
            }
        });
        gameObject.SetActive(false);
    }

    void Sign()
    {
        LogUGUI();
        HelloBmob.manager.CheckVersion(true);
    }
    void Help()
    {
        LogUGUI();
        UIManager.manager.tran.Find("TopPanel/HelpPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Passing true skips the repeat-click check and exits at once.
    /// </summary>
    public void Exit(bool sure=false)
    {
        bool canDo = sure;
        if (!string.IsNullOrEmpty(previousExitState) && previousExitState == EventSystem.current.currentSelectedGameObject.name)
        {
            canDo = true;
        }

        if (canDo)
        {
            HelloBmob.manager.ShowTip("正在退出游戏请稍候");
            // The game is saved before Application.Quit is called.
            UIManager.manager.SaveGame(false, false);
            Application.Quit();
        }
        else
        {
            LogUGUI();
            HelloBmob.manager.ShowTip("离线期间可以恢复精力，使用精力可以扫荡关卡，从而获取更高的收益，如需离线请关闭此窗口再次点击", false);
        }
    }

    public void ClearAll()
    {
        LogUGUI();
        UIManager.manager.tran.Find("TopPanel/BGClick").gameObject.SetActive(true);
        UIManager.manager.tran.Find("TopPanel/BGClick/Title").GetComponent<Text>().text = "清号重来";
        UIManager.manager.tran.Find("TopPanel/BGClick/InputField/Placeholder").GetComponent<Text>().text = "请输入“我要清号”";
        Button btn = UIManager.manager.tran.Find("TopPanel/BGClick/Sure").GetComponent<Button>();
        btn.GetComponentInChildren<Text>().text = "确认清号";
        // The dialog's title, placeholder and button text are overwritten here, and its old
        // listeners are removed so that only the clear-account handler runs.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            string str = UIManager.manager.tran.Find("TopPanel/BGClick/InputField").GetComponent<InputField>().text;
            if (string.IsNullOrEmpty(str))
            {
                HelloBmob.manager.ShowTip("再考虑一下吧", false);
            }
            else
            {
                // Only an exact match with the required phrase clears the data; any other text
                // only shows a tip.
                if (str=="我要清号")
                {
                    PlayerPrefs.DeleteKey("PlayerInformation");
                    PlayerPrefs.DeleteKey("equipmentList");
                    PlayerPrefs.DeleteKey("itemList");
                    PlayerPrefs.DeleteAll();
                    // After PlayerPrefs is wiped, the cached HelloBmob.mbu is set to null and the
                    // Loading scene is loaded.
                    HelloBmob.mbu = null;
                    
                    SceneManager.LoadSceneAsync("Loading");
                }
                else
                {
                    HelloBmob.manager.ShowTip("为防止错误操作\n需要填写“我要清号”这四个字", false);
                }
            }
        });
    }

    void LogUGUI()
    {
        // Reads EventSystem.current.currentSelectedGameObject, so it relies on a UI object being
        // selected at the moment of the click.
        previousExitState = EventSystem.current.currentSelectedGameObject.name;
    }

    IEnumerator WaitTip()
    {
        // Moves the Occlusion object to the top of its siblings so that it covers the UI, then
        // hides it after five seconds.
        Transform tran = UIManager.manager.tran.Find("Occlusion");
        tran.SetAsLastSibling();
        tran.gameObject.SetActive(true);
        yield return new WaitForSeconds(5f);
        tran.gameObject.SetActive(false);
    }
}
