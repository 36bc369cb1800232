/*
 * Escape toggles pause. Pausing shows the menu canvas and a free, visible cursor and sets
 * Time.timeScale to 0; resuming hides them, locks the cursor and restores scale 1. IsPaused is
 * static, so other code can read the state without the instance. TriggerPauseGame opens the menu
 * three seconds later. The scene-loading methods reset the time scale and the pause flag first,
 * because both persist across loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    
    public GameObject PauseMenuCanvas;
    public GameObject MouseCursor;
    public static bool IsPaused;
    
    private bool _triggerPauseMenu;
    private float _triggerTime;
    
    private static PauseMenu _instance;
    
    public static PauseMenu Instance
    {
        get { return _instance; }
    }
    
    
    private void Awake()
    {
        // A second instance destroys its whole GameObject.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    private void Update()
    {
        // Escape takes priority; a pending delayed pause is checked only on frames without Escape.
        if (!IsPaused && Input.GetKeyDown(KeyCode.Escape))
        {
            PauseGame();
        }
        else if (IsPaused && Input.GetKeyDown(KeyCode.Escape))
        {
            ResumeGame();
        }else if (_triggerPauseMenu)
        {
            // Time.time stops advancing while timeScale is 0, so the delay counts only unpaused
            // time. If the game is already paused when the delay ends, the request is simply
            // dropped.
            if (Time.time > _triggerTime)
            {
                _triggerPauseMenu = false;
                if (!IsPaused)
                {
                    PauseGame();
                }
            }
        }
    }

    public void TriggerPauseGame()
    {
        _triggerTime = Time.time + 3;
        _triggerPauseMenu = true;
    }
    public void PauseGame()
    {
        PauseMenuCanvas.SetActive(true);
        MouseCursor.SetActive(true);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        Time.timeScale = 0;
        IsPaused = true;
    }

    public void ResumeGame()
    {
        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Time.timeScale = 1;
        IsPaused = false;
    }

    public void ReloadDemoScene()
    {
        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.StopMusic();
        }
        PauseMenuCanvas.SetActive(false);
        MouseCursor.SetActive(false);
        Cursor.visible = false;
        IsPaused = false;
        Cursor.lockState = CursorLockMode.Locked;
        Time.timeScale = 1;
        _triggerPauseMenu = false;
        SceneManager.LoadScene("DemoScene");
    }

    public void GoToMainMenu()
    {
        Time.timeScale = 1;
        IsPaused = false;
        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.StopMusic();
        }
        SceneManager.LoadScene("Menu");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    
    
}
