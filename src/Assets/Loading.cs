/*
 * Loads the scene named in loadName in the background while a slider and a percentage label count
 * from 0 to 100, one step per frame. It also shows one randomly picked tip. The new scene is held
 * back until the count reaches 100.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Loading : MonoBehaviour
{
    private AsyncOperation async;
    public Slider slider;
    public Text percent;
    public Text toolTip;
    private string[] tip;
    private string loadName = "Start 2";

    private void Start()
    {
        tip = new string[]
        {
            "(。・`ω´・)",

            "w(ﾟДﾟ)w",

            "ヽ(✿ﾟ▽ﾟ)ノ",

            "（づ￣3￣）づ╭❤～",

            "︿(￣︶￣)︿",

            "Hi~ o(*￣▽￣*)ブ",

            "~~( ﹁ ﹁ ) ~~~",

            "(ˉ▽￣～) 切~~",

            "（o´・ェ・｀o）",

            "ヾ(￣▽￣)Bye~Bye~",

            "Ψ(￣∀￣)Ψ",

            "X﹏X",

            "(๑¯◡¯๑)",

            "ლ(╹◡╹ლ)",

            "o(￣ε￣*)",

            "=￣ω￣=",

            "(σﾟ∀ﾟ)σ呦呦",

            "(ｏ・_・)ノ”(ノ_<。)别哭啦",

            "(っ*´Д`)っ",

            "(ノ°ο°)ノ",

            "(▰╹◡╹▰)",

            "o(〃'▽'〃)o",

            "( ╯▽╰)",

            "ԅ( ˘ω˘ ԅ)",

            "(>▽<)",

            "o(*≧▽≦)ツ┏━┓"

        };
        // Runs ToolTip once, after a delay about as long as one frame.
        Invoke("ToolTip", Time.deltaTime);
        StartCoroutine(StartLoading());
    }

    private IEnumerator StartLoading()
    {
        float i = 0;
        async = SceneManager.LoadSceneAsync(loadName);
        // With activation off, progress stops at 0.9, so the loop cannot wait for 1.
        async.allowSceneActivation = false;
        while (i < 100)
        {
            // The count trails real progress. At progress 0.5 it climbs to 50 and waits. Once
            // progress reaches 0.9 it rises one per frame to 100.
            if (i < async.progress * 100)
            {
                i++;
            }
            else if (async.progress >= 0.9f)
            {
                i++;
            }
            slider.value = i / 100;
            percent.text = i + "%";
            yield return new WaitForEndOfFrame();
        }
        async.allowSceneActivation = true;
    }

    private void ToolTip()
    {
        // The integer overload of Random.Range excludes its upper bound, so a is always a valid
        // index.
        int a = Random.Range(0, tip.Length);
        transform.Find("Tip2").GetComponent<Text>().text = "加载中请稍候..." + tip[a];
    }
}
