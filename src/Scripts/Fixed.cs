/*
 * On each enable, rebuilds special gear via Increment.SpeInit, recalculates attributes, saves,
 * shows a tip, then disables itself.
 */
using UnityEngine;

/// <summary>
/// 修复：打开修复页时重新生成特殊装备并保存，完成后关闭自己以便下次再修复
/// </summary>
public class Fixed : MonoBehaviour
{
    void OnEnable()
    {
        Increment increment = new Increment();
        increment.SpeInit();
        StartBattle.player.CalculateBaseAttribute();
        UIManager.manager.SaveGame(false, true);
        HelloBmob.manager.ShowTip("修复完成");
        enabled = false;
    }
}
