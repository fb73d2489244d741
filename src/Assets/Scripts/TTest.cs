/*
 * Polls once a second until the cloud user exists, then checks the version without tip or sign-in.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 启动检查：等待云端登录完成后检查版本
/// </summary>
public class TTest : MonoBehaviour
{
    public IEnumerator Init()
    {
        while (HelloBmob.mbu == null)
            yield return new WaitForSeconds(1);
        HelloBmob.manager.CheckVersion(false, false);
    }
}
