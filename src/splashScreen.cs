/*
 * Starts the splash image fully transparent and raises its alpha by speed per second until it is
 * opaque. It then waits one second and loads build scene 1 asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class splashScreen : MonoBehaviour {

    Image splashImg;
    public float duration;
    public float speed;
    public GameObject[] splashscreenObjects;
    AsyncOperation operation;
    public Image slider;
    public GameObject LoadingBar;
    bool canLoadNextScene;
    void Start()
    {
        splashImg = GetComponent<Image>();
        Color imgColor = splashImg.color;
        imgColor.a = 0;
        splashImg.color = imgColor;
        StartCoroutine(FadeIn());
    }
    // fade in the splash screen images
    IEnumerator FadeIn()
    {
        Color imgColor = splashImg.color;
        // The last step can push alpha past 1, and the loop ends once it reaches 1 or more. With
        // speed at 0 the loop never ends.
        while (imgColor.a < 1)
        {

            imgColor = splashImg.color;
            imgColor.a += speed * Time.deltaTime;
            splashImg.color = imgColor;

            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1f);
        StartCoroutine(loadAsync(1));
    }
    // load the next scenes asynchronously
    IEnumerator loadAsync(int levelindex)
    {
        
        // Build index 1 is loaded whatever levelindex holds, and the loop yields one frame at a
        // time until the load completes.
        operation = SceneManager.LoadSceneAsync(1);

        while (!operation.isDone)
        {
         
           
            yield return operation.isDone;

        }

    }
    private void Update()
    {
    }
}
