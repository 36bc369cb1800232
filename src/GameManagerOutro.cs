/*
 * Plays the ending cutscene. A coroutine steps through subtitle entries built in Start, setting
 * the caption, font size and frame and starting each entry's voice clip. An entry whose text is
 * exactly four spaces is the marker that loads the Menu scene. Escape also jumps to Menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManagerOutro : MonoBehaviour
{
    public GameObject subtitleGo;
    public TextMeshProUGUI TextObject;
    public RawImage rawImage;

    public Texture Frame01;
    public Texture Frame02;
    public Texture Frame03;
    public Texture Frame04;

    private SubtitleText[] subtitleText;
    private AudioSource AudioPlayer;

    public AudioClip Dialog01;
    public AudioClip Dialog02;
    public AudioClip Dialog03;
    public AudioClip Dialog05;

    public AudioClip Dialog06;

    public bool isOutro = false;

    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();

        // Entry 7 holds the four-space marker text rather than a visible caption.
        subtitleText = new SubtitleText[8];
        subtitleText[0] = new SubtitleText() { text = "", time = 1f, dialog = null, texture = Frame01 };

        subtitleText[1] = new SubtitleText() { text = "Jack Luther has diplomatically neutralised the obstacles.", time = 5.7f, dialog = Dialog01, texture = Frame01, fontSize = 41.24f };
        subtitleText[2] = new SubtitleText() { text = "After the internet was restored, he was able to finish his PowerPoint presentation.", time = 6.7f, dialog = Dialog02, texture = Frame02, fontSize = 33.13f };
        subtitleText[3] = new SubtitleText() { text = "Monday's presentation was a huge success.", time = 4.5f, dialog = Dialog03, texture = Frame03, fontSize = 41.4f };
        subtitleText[4] = new SubtitleText() { text = "As a result, he was promoted.", time = 3.5f, dialog = Dialog05, texture = Frame04, fontSize = 40.1f };
        subtitleText[5] = new SubtitleText() { text = "And of course, He saved the world from an alien invasion.", time = 5.7f, dialog = Dialog06, texture = Frame04, fontSize = 40.1f };

        subtitleText[6] = new SubtitleText() { text = "", time = 1.5f, dialog = null, texture = Frame04 };
        subtitleText[7] = new SubtitleText() { text = "    ", time = 0.5f, dialog = null, texture = Frame04 };

        StartCoroutine(SubtitleCoroutine());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            subtitleGo.SetActive(false);
            SceneManager.LoadScene("Menu");

        }
    }

    private IEnumerator SubtitleCoroutine()
    {
        subtitleGo.SetActive(true);

        foreach (SubtitleText text in subtitleText)
        {
            TextObject.text = text.text;
            TextObject.fontSize = text.fontSize;
            rawImage.texture = text.texture;

            // Control returns after LoadScene, so this entry's 0.5 second wait still begins.
            if(text.text == "    ")
            {
                SceneManager.LoadScene("Menu");
            }
            
            // Any non-null clip is restarted, even if it is already the current clip.
            if (text.dialog != null)
            {
                AudioPlayer.clip = text.dialog;
                AudioPlayer.Stop();
                AudioPlayer.Play();
            }

            // Realtime waits ignore Time.timeScale; reaching the marker takes
            // 1+5.7+6.7+4.5+3.5+5.7+1.5 = 28.6 seconds.
            yield return new WaitForSecondsRealtime(text.time);
        }

        subtitleGo.SetActive(false);

        SceneManager.LoadScene("DemoScene");
    }

    /// <summary>
    /// Caption step with duration, font size, text, optional voice clip and background texture.
    /// </summary>
    private struct SubtitleText
    {
        public float time;
        public float fontSize;
        public string text;
        public AudioClip dialog;
        public Texture texture;
    }
}
