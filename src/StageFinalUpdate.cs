/*
 * Sets a static instance that reports game start. Start waits for a selected player, sets the
 * controller mode and waits for login data, then sets isGameStart to true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageFinalUpdate : MonoBehaviour
{
    public static StageFinalUpdate instance;
    public bool isGameStart = false;

    void OnDestroy()
    {
        instance = null;
    }

    void Awake()
    {
        instance = this;

    }

    IEnumerator Start()
    {
        while (Player.SelectPlayer == null)
            yield return null;

        GHGlobal.instance.InitControllerMode();

        while (GHGlobal.instance.initLoginData == false)
            yield return null;

        isGameStart = true;
    }

}
