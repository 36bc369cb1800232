/*
 * Plays the intro cutscene. Subtitle entries are shown one after another; each sets the caption
 * text, font size and background frame and may start a voice clip. After the last entry the
 * AttackScene loads. Start builds the list and starts the coroutine, and Escape skips straight to
 * AttackScene at any time.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public GameObject subtitleGo;
    public TextMeshProUGUI TextObject;
    public RawImage rawImage;

    public Texture Frame01;
    public Texture Frame02;
    public Texture Frame03;

    private SubtitleText[] subtitleText;
    private AudioSource AudioPlayer;

    public AudioClip Dialog01;
    public AudioClip Dialog02;
    public AudioClip Dialog03;
    public AudioClip Dialog04;

    public bool isOutro = false;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            subtitleGo.SetActive(false);
            SceneManager.LoadScene("AttackScene");

        }
    }
    void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();

        // Entries 0 and 6 are silent blank pauses of 1 and 1.5 seconds around the narration.
        subtitleText = new SubtitleText[7];
        subtitleText[0] = new SubtitleText() { text = "", time = 1f, dialog = null, texture =Frame01 };

        subtitleText[1] = new SubtitleText() { text = "Jack Luther is a PHD Senior Full Stack Engineer.", time = 5.5f, dialog = Dialog01, texture = Frame01, fontSize = 41.24f };
        subtitleText[2] = new SubtitleText() { text = "He is currently busy preparing for his presentation on Monday.", time = 5.5f, dialog = Dialog02, texture = Frame02, fontSize = 41.24f };
        subtitleText[3] = new SubtitleText() { text = "He must convince management that dramatically network visionary deliverables", time = 4.1f, dialog = Dialog03, texture = Frame03, fontSize = 39.7f };
        // Entries 3 and 4 share Dialog03, one voice line split across two captions of 4.1 and 5.8
        // seconds.
        subtitleText[4] = new SubtitleText() { text = "and compellingly repurpose market-driven storage is the most important value for the company.", time = 5.8f, dialog = Dialog03, texture = Frame03, fontSize = 39.7f };
        subtitleText[5] = new SubtitleText() { text = "But he did not expect his plans to be ruined by an alien invasion.", time = 6.5f, dialog = Dialog04, texture = Frame03, fontSize = 39.7f };

        subtitleText[6] = new SubtitleText() { text = "", time = 1.5f, dialog = null, texture = Frame03 };

        StartCoroutine(SubtitleCoroutine());
    }

    private IEnumerator SubtitleCoroutine()
    {
        subtitleGo.SetActive(true);

        foreach (SubtitleText text in subtitleText)
        {
            TextObject.text = text.text;
            TextObject.fontSize = text.fontSize;
            rawImage.texture = text.texture;

            // Skipping an unchanged clip lets a shared clip keep playing across consecutive
            // captions instead of restarting; a null dialog leaves the current audio alone.
            if (text.dialog != null && AudioPlayer.clip != text.dialog)
            {
                AudioPlayer.clip = text.dialog;
                AudioPlayer.Stop();
                AudioPlayer.Play();
            }

            // Realtime waits keep caption timing independent of Time.timeScale; the full run is
            // 1+5.5+5.5+4.1+5.8+6.5+1.5 = 29.9 seconds.
            yield return new WaitForSecondsRealtime(text.time);
        }

        subtitleGo.SetActive(false);

        SceneManager.LoadScene("AttackScene");
    }

    /// <summary>
    /// One caption step: how long it stays, its font size, text, optional voice clip and background
    /// texture.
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
