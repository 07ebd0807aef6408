/*
 * Each time the object is enabled, sends HideYourself to its own components once, after a
 * four-second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SmallPopupHider : MonoBehaviour
{
    float t1;
    float t2 = 0.1f;
    float delay = 3.0f;
    void OnEnable()
    {
        StartCoroutine("Halter");
    }




    IEnumerator Halter()
    {
        while (true)
        {
            // Real time is used so the countdown keeps running while the game is paused with
            // timeScale 0.
            float delayEndTime = Time.realtimeSinceStartup + 4.0f;
            while (Time.realtimeSinceStartup < delayEndTime) yield return 0;
            HideMe();
            break;
        }
    }


    void HideMe()
    {
        gameObject.SendMessage("HideYourself");
    }
}
