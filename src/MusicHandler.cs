/*
 * Plays the in-game and boss music tracks and lowers the volume while speech plays. Awake
 * registers the singleton and keeps its GameObject alive across scene loads. Start checks the
 * active scene name to set isFromMenu and to stop music outside "DemoScene". Callers use
 * PlayInGameMusic, PlayBossMusic, FadeOut and SpeechAdd, and Update then drives three timed state
 * machines: the delayed in-game start, the once-a-second fade in FadeAction, and speech ducking in
 * MoveVolume. These states live in static fields, and IsMuted blocks new playback and freezes
 * everything Update does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicHandler : MonoBehaviour
{
    public AudioClip InGameMusic;
    public AudioClip BossMusic;
    public AudioSource AudioPlayer;
    /// <summary>
    /// When true, the Play methods only stop the source and Update returns at once, so pending
    /// fades and ducking wait until it is cleared.
    /// </summary>
    public bool IsMuted;

    // Singleton
    static MusicHandler _instance;
    public static MusicHandler Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _instance = this;
        }

        // Keeps this object, and the AudioSource it holds, alive when a new scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// True only when the active scene was named "Menu" at the time Start ran.
    /// </summary>
    public bool isFromMenu = false;

    public void Start()
    {
        var scene = SceneManager.GetActiveScene();
        if(scene.name == "Menu")
        {
            isFromMenu = true;
        }
        else
        {
            isFromMenu = false;
        }

        // In DemoScene the in-game clip is loaded but not played, and only after an earlier pass
        // flagged _needReset; in any other scene the music stops and the flag is set.
        if (scene.name == "DemoScene")
        {
            if(_needReset == true)
            {
                _needReset = false;
                AudioPlayer.clip = InGameMusic;
            }
        }
        else
        {
            AudioPlayer.Stop();
            _needReset = true;
        }
    }

    // Boss fight music constants
    const float BossFightMusicStartVolume = 0.749f;
    const float BossFightMusicLowVolume = 0.349f;

    /// <summary>
    /// 0.349 + 0.3 gives a ceiling of about 0.649 for fade-in and for the rise after speech; 0.349
    /// - 0.02 gives a floor of about 0.329 while speech plays.
    /// </summary>
    static float _maxVolume = BossFightMusicLowVolume + 0.3f;
    static float _minVolume = BossFightMusicLowVolume - 0.02f;
    static float _step = 0.08f;
    /// <summary>
    /// Both fade-in and fade-out use this one timer, so starting either one reschedules the other.
    /// </summary>
    static float _nextTime = 0;
    static bool _fadeIn = false;
    static bool _fadeOut = false;

    /// <summary>
    /// Ducking states: 0 idle, 1 lowering toward _minVolume, 2 holding until _speechEndTime, 3
    /// raising back to _maxVolume.
    /// </summary>
    static int _moveState = 0;
    static float _speechEndTime = 0;
    static float _nextMoveTime = 0;
    static float _timeStep = 0.1f;
    static float _moveStep = 0.1f;

    /// <summary>
    /// 0 idle, 1 waiting for _playIngameMusicDelay, 2 started.
    /// </summary>
    static int _playIngameMusicState = 0;
    static float _playIngameMusicDelay = 0;

    /// <summary>
    /// Set whenever music is stopped outside DemoScene, so Start reloads the in-game clip when it
    /// runs in DemoScene.
    /// </summary>
    static bool _needReset = false;

    /// <summary>
    /// Starts the boss clip at volume 0, and FadeAction begins raising it one second later.
    /// </summary>
    public void PlayBossMusic()
    {
        AudioPlayer.Stop();
        if (IsMuted)
        {
            return;
        }
        _fadeIn = true;
        _nextTime = Time.time + 1;
        AudioPlayer.clip = BossMusic;
        AudioPlayer.volume = 0f;
        AudioPlayer.Play();
    }

    /// <summary>
    /// Only schedules the track: Update starts it once more than four seconds have passed, and only
    /// if the scene is DemoScene by then.
    /// </summary>
    public void PlayInGameMusic()
    {
        AudioPlayer.Stop();
        if (IsMuted)
        {
            return;
        }
        _playIngameMusicState = 1;
        _playIngameMusicDelay = Time.time + 4;
    }

    /// <summary>
    /// Each call sets the hold to end length seconds from now and restarts ducking at state 1, even
    /// in the middle of a rise. For example, length 2.5 at time 10 holds the low volume until 12.5.
    /// </summary>
    public void SpeechAdd(float length)
    {
        _speechEndTime = Time.time + length;
        _moveState = 1;
    }

    /// <summary>
    /// FadeAction takes its first step down one second from now.
    /// </summary>
    public void FadeOut()
    {
        _nextTime = Time.time + 1;
        _fadeOut = true;
    }

    /// <summary>
    /// Leaves the fade, ducking and delayed-start states unchanged.
    /// </summary>
    public void StopMusic()
    {
        AudioPlayer.Stop();
    }

    private void Update()
    {
        if (IsMuted)
        {
            return;
        }

        // If the delay runs out outside DemoScene, the request is dropped and the music is flagged
        // for reset instead of started.
        if(_playIngameMusicState == 1 && Time.time > _playIngameMusicDelay)
        {
            var scene = SceneManager.GetActiveScene();
            if (scene.name != "DemoScene")
            {
                AudioPlayer.Stop();
                _playIngameMusicState = 0;
                _needReset = true;
                return;
            }
            else
            {
                _playIngameMusicState = 2;
                _fadeIn = true;
                _nextTime = Time.time + 1;
                AudioPlayer.clip = InGameMusic;
                AudioPlayer.volume = 0f;
                AudioPlayer.Play();
            }
        }

        // Fading runs before ducking, so on a frame where both change the volume the ducking
        // change is applied last.
        FadeAction();
        MoveVolume();
    }

    /// <summary>
    /// Trace from 0.649: each _timeStep takes away 0.1, giving 0.549, 0.449, 0.349 and then 0.249,
    /// because 0.349 is not below 0.329. The next tick snaps to 0.329 and holds. Raising goes
    /// 0.429, 0.529, 0.629, 0.729, and then snaps back to 0.649.
    /// </summary>
    private void MoveVolume()
    {
        if(_moveState == 0)
        {
            return;
        }

        if (_moveState == 1)
        {
            // Volume moves 0.1 once every _timeStep seconds.
            if (Time.time > _nextMoveTime)
            {
                _nextMoveTime = Time.time + _timeStep;

            }
            else
            {
                return;
            }

            // The floor is checked before subtracting, so the volume can drop one step below
            // _minVolume for a tick before it is snapped back.
            if (AudioPlayer.volume < _minVolume)
            {
                AudioPlayer.volume = _minVolume;
                _moveState = 2;
            }
            else
            {
                AudioPlayer.volume -= _moveStep;
            }

            return;
        }

        // No return after state 2 switches to 3; raising starts one _timeStep later.
        if (_moveState == 2)
        {
            if (Time.time > _speechEndTime)
            {
                _moveState = 3;
                _nextMoveTime = Time.time + _timeStep;
            }
            else
            {
                return;
            }
        }

        if (_moveState == 3)
        {
            if (Time.time > _nextMoveTime)
            {
                _nextMoveTime = Time.time + _timeStep;

            }
            else
            {
                return;
            }

            if (AudioPlayer.volume > _maxVolume)
            {
                AudioPlayer.volume = _maxVolume;
                _moveState = 0;
            }
            else
            {
                AudioPlayer.volume += _moveStep;
            }
        }
    }

    /// <summary>
    /// Fade-in from 0 adds 0.08 per second: after nine steps it reaches 0.72, and the tenth tick
    /// snaps it to 0.649 and ends the fade, about ten seconds after the clip starts.
    /// </summary>
    private void FadeAction()
    {
        if(_fadeIn)
        {
            if(Time.time > _nextTime)
            {
                // Volume rises 0.08 per second until it passes _maxVolume, which it then takes.
                if (AudioPlayer.volume > _maxVolume)
                {
                    AudioPlayer.volume = _maxVolume;
                    _fadeIn = false;
                }
                else
                {
                    AudioPlayer.volume += _step;
                }
                _nextTime = Time.time + 1;
            }                
        }

        if (_fadeOut)
        {
            if (Time.time > _nextTime)
            {
                // The flag clears only on a tick that finds the volume already at 0 or below.
                if (AudioPlayer.volume <= 0)
                {
                    AudioPlayer.volume = 0;
                    _fadeOut = false;
                }

                // Fade-out steps every 0.9 s; AudioSource.volume is clamped to 0..1 by Unity, so
                // the fade ends once the volume reaches 0.
                AudioPlayer.volume -= _step;
                _nextTime = Time.time + 0.9f;
            }
        }
    }   // End of FadeAction()
}
