/*
 * Title screen that wires the start, about and more-games buttons. When a time limit is enabled,
 * the start button only gets its handler if the local time is at or before a fixed cutoff;
 * otherwise clicking it does nothing.
 */
using System;
using UnityEngine;

public class StartWindow : BaseWindow
{
    public GameObject m_StartBtn;
    public GameObject m_AboutBtn;
    public GameObject m_MoreBtn;

    void Start()
    {
        // The check runs once in Start, so a window opened before the cutoff keeps a working
        // button afterwards.
        if (BallGameDefine.isNeedTimeLimit)
        {
            DateTime dt = new DateTime(2015,10,15,12,0,0);
            if (DateTime.Now <= dt)
                UIEventListener.Get(m_StartBtn).onClick = OnGameStart;
        }
        else
        {
            UIEventListener.Get(m_StartBtn).onClick = OnGameStart;
        }
            

        UIEventListener.Get(m_AboutBtn).onClick = OnAboutBtnClicked;
        UIEventListener.Get(m_MoreBtn).onClick = OnMoreBtnClicked;
    }

    void OnGameStart(GameObject btn)
    {
        Game.UIManager.ShowWindow(UINames.MapWindow);
    }

    void OnAboutBtnClicked(GameObject go)
    {
        Game.UIManager.ShowWidget(UINames.AboutWidget);
    }

    void OnMoreBtnClicked(GameObject go)
    {
        // Gets the current Android activity through UnityPlayer and calls its OnMoreGameClicked
        // Java method.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("OnMoreGameClicked"); 
    }
}
