/*
 * Window whose open and close hooks are empty, so it adds no behavior.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AchievementWindow : UIWindowBase
{
    #region Interface Inplement
    public override void OnClose()
    {

    }

    public override void OnOpen()
    {

    }

    #endregion
}
