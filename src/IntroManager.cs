/*
 * Plays an intro on start: one coroutine fades the image in and out, then the text in and out,
 * each fade taking about t seconds, and then loads the Title scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class IntroManager : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private TextMeshProUGUI text;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(FadeTextToFullAlpha(1.5f, image, text));
    }
    // Update is called once per frame
    void Update()
    {

    }
    public IEnumerator FadeTextToFullAlpha(float t, Image i, TextMeshProUGUI j)
    {
        i.color = new Color(i.color.r, i.color.g, i.color.b, 0);
        j.color = new Color(j.color.r, j.color.g, j.color.b, 0);

        // Alpha rises by deltaTime / t each frame; with t = 1.5 at 60 frames per second it gains
        // about 0.011 per frame and takes about 90 frames.
        while (i.color.a < 1)
        {
            i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a + (Time.deltaTime / t));
            yield return null;
        }

        // 첫 번째 UI가 다 보였다면 빠져나와
        i.color = new Color(i.color.r, i.color.g, i.color.b, 1);


        // 그래서 다시 투명해져.
        while (i.color.a > 0)
        {
            i.color = new Color(i.color.r, i.color.g, i.color.b, i.color.a - (Time.deltaTime / t));
            yield return null;
        }

        // The text starts only after the image has faded out, so the two never show together.
        while (j.color.a < 1)
        {
            j.color = new Color(j.color.r, j.color.g, j.color.b, j.color.a + (Time.deltaTime / t));
            yield return null;
        }

        j.color = new Color(j.color.r, j.color.g, j.color.b, 1);

        while (j.color.a > 0)
        {
            j.color = new Color(j.color.r, j.color.g, j.color.b, j.color.a - (Time.deltaTime / t));
            yield return null;
        }

        // Reached only after all four fades have finished.
        SceneManager.LoadScene("Title");
    }
}
