/*
 * Plays the player character's voice lines from one AudioSource. isAudioPlaying acts as a lock:
 * while it is set, the kill, turret, jump, pickup and hit lines return at once, and every play
 * schedules AudioFinished by Invoke after the clip's length to release it. The TPS-report, gun and
 * boss-death lines take the source regardless. All but jump and hit pass the same length to
 * MusicHandler.SpeechAdd so the music ducks under the speech. Enemy-kill quotes start one second
 * late through Update and avoid repeats by tracking the quotes already played in the current
 * cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vocal : MonoBehaviour
{
    AudioSource AudioPlayer;
    /// <summary>
    /// Starts at -10, which no roll (1 and up) can equal, so the first call never rerolls.
    /// </summary>
    int lastTurrentDestroyedPlayed = -10;
    int lastItemPickup = -10;
    int lastHit = -10;
    /// <summary>
    /// Set by every play and cleared only by AudioFinished.
    /// </summary>
    bool isAudioPlaying = false;

    public AudioClip ItemPickup1;
    public AudioClip ItemPickup2;
    public AudioClip ItemPickup3;
    public AudioClip ItemPickup4;
    public AudioClip ItemPickup5;

    public AudioClip JumpSound1;
    public AudioClip JumpSound2;
    public AudioClip JumpSound3;
    public AudioClip JumpSound4;

    public AudioClip Hit1;
    public AudioClip Hit2;
    public AudioClip Hit3;
    public AudioClip Hit4;
    public AudioClip Hit5;
    public AudioClip Hit6;

    public AudioClip StartDialog;

    public AudioClip Q_Dodge_This;
    public AudioClip Q_Eat_This;
    public AudioClip Q_Wont_Sequel;
    public AudioClip Q_HastalaVista;
    public AudioClip Q_HeadShot;
    public AudioClip Q_I_am_the_cure;
    public AudioClip Q_Melted_Butter;
    public AudioClip Q_Need_For_Speed;
    public AudioClip Q_Ready_For_Action;
    public AudioClip Q_Rest_In_Pieces;
    public AudioClip Q_Say_Hello;
    public AudioClip Q_Shit_Happens;
    public AudioClip Q_Socket_my_Pocket;
    public AudioClip Q_Thats_Gotta_Hurt;
    public AudioClip Q_Too_Easy;
    public AudioClip Q_What_Mess;
    public AudioClip Q_Wrong_Planet;
    public AudioClip Q_Whoes_Next;
    public AudioClip Q_Find_Out;

    public AudioClip E_TPS_Report;
    public AudioClip E_My_Guns_Bigger;

    /// <summary>
    /// A kill quote waiting for Update to play it once Time.time passes _fadeInTime.
    /// </summary>
    bool _playQuote = false;
    const float _fadeInTimeLength = 1;
    float _fadeInTime = _fadeInTimeLength;

    static Vocal _instance;
    /// <summary>
    /// Static, so it is shared by all instances; Start resets it to false.
    /// </summary>
    static bool _isBossQuotePlaying;

    /// <summary>
    /// Quote ids 1..9 played in the current cycle; the key and the value are the same id.
    /// </summary>
    Dictionary<byte, byte> _quotes = new Dictionary <byte, byte>();

    private void Start()
    {
        AudioPlayer = GetComponent<AudioSource>();
        _isBossQuotePlaying = false;
    }

    public static Vocal Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }
    }

    void AudioFinished()
    {
        isAudioPlaying = false;
    }

    public void Update()
    {
        // The clip was already assigned by PlayEnemyDestroyed, so this only starts it.
        if(_playQuote && Time.time > _fadeInTime)
        {
            AudioPlayer.Stop();
            AudioPlayer.Play();
            _playQuote = false;
        }
    }

    public void PlayTpsReport()
    {
        // These event lines ignore isAudioPlaying and interrupt any line that is playing, pending
        // kill quote and finish timer included.
        _playQuote = false;
        // Cancelling first stops an older AudioFinished from releasing the lock partway through
        // this clip.
        CancelInvoke("AudioFinished");
        AudioPlayer.Stop();
        AudioPlayer.clip = E_TPS_Report;
        float clipLength = E_TPS_Report.length;
        AudioPlayer.Play();
        isAudioPlaying = true;

        // Passes the clip length so the music stays ducked for as long as this line plays.
        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.SpeechAdd(clipLength);
        }      
        Invoke("AudioFinished", clipLength);
    }

    public void PlayMyGunIsBigger()
    {
        _playQuote = false;
        CancelInvoke("AudioFinished");
        AudioPlayer.Stop();
        AudioPlayer.clip = E_My_Guns_Bigger;
        float clipLength = E_My_Guns_Bigger.length;
        AudioPlayer.Play();
        isAudioPlaying = true;

        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.SpeechAdd(clipLength);
        }
        Invoke("AudioFinished", clipLength);
    }

    public void PlayBossDiedDialog()
    {
        // Once the boss line starts, further calls are refused until a Start resets the flag, even
        // after the clip has ended.
        if(_isBossQuotePlaying == true)
        {
            return;
        }

        _isBossQuotePlaying = true;
        _playQuote = false;
        CancelInvoke("AudioFinished");
        AudioPlayer.Stop();
        AudioPlayer.clip = Q_Wrong_Planet;
        float clipLength = Q_Wrong_Planet.length;
        AudioPlayer.Play();
        isAudioPlaying = true;

        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.SpeechAdd(clipLength);
        }
        Invoke("AudioFinished", clipLength);
    }

    public void PlayEnemyDestroyed()
    {
        if (isAudioPlaying == true)
        {
            return;
        }

        float clipLength = 0;
        // A roll of 1..99 with anything above 40 returning means 40 of the 99 values lead to a
        // quote.
        int rand = Random.Range(1, 100);

        byte quoteId = 0;

        if (rand > 40) // 40%
        {
            return;
        }

        // Up to ten rolls to find an unplayed id; if all ten land on played ids, the last roll's
        // clip still plays and is not recorded.
        for (int i = 0; i < 10; i++)
        {
            // Rolls 1..229; the last band takes 161..229, so every roll picks a quote.
            rand = Random.Range(1, 230);

            // Checked before each roll, so the cycle restarts once all nine ids have played.
            if(_quotes.Count == 9)
            {
                _quotes.Clear();
            }

            if (rand > 0 && rand <= 20)
            {
                AudioPlayer.clip = Q_Dodge_This;
                clipLength = Q_Dodge_This.length;
                quoteId = 1;
            }

            if (rand > 20 && rand <= 40)
            {
                AudioPlayer.clip = Q_Eat_This;
                clipLength = Q_Eat_This.length;
                quoteId = 2;
            }

            if (rand > 40 && rand <= 60)
            {
                AudioPlayer.clip = Q_Wont_Sequel;
                clipLength = Q_Wont_Sequel.length;
                quoteId = 3;
            }

            if (rand > 60 && rand <= 80)
            {
                AudioPlayer.clip = Q_Rest_In_Pieces;
                clipLength = Q_Rest_In_Pieces.length;
                quoteId = 4;
            }

            if (rand > 80 && rand <= 100)
            {
                AudioPlayer.clip = Q_What_Mess;
                clipLength = Q_What_Mess.length;
                quoteId = 5;
            }

            if (rand > 100 && rand <= 120)
            {
                AudioPlayer.clip = Q_Whoes_Next;
                clipLength = Q_Whoes_Next.length;
                quoteId = 6;
            }

            if (rand > 120 && rand <= 140)
            {
                AudioPlayer.clip = Q_Socket_my_Pocket;
                clipLength = Q_Socket_my_Pocket.length;
                quoteId = 7;
            }

            if (rand > 140 && rand <= 160)
            {
                AudioPlayer.clip = Q_Too_Easy;
                clipLength = Q_Too_Easy.length;
                quoteId = 8;
            }

            if (rand > 160)
            {
                AudioPlayer.clip = Q_Find_Out;
                clipLength = Q_Find_Out.length;
                quoteId = 9;
            }

            // Only a new id is recorded and ends the search. The last band covers 69 values, so
            // per roll Find_Out is about 3.5 times as likely as any other quote, which covers 20.
            if(_quotes.ContainsKey(quoteId) == false)
            {
                _quotes.Add(quoteId, quoteId);
                break;
            }
        }

        // The lock is set now, although playback starts a second later, so other lines stay out
        // during the delay.
        isAudioPlaying = true;

        _playQuote = true;
        _fadeInTime = Time.time + _fadeInTimeLength;

        if (MusicHandler.Instance != null)
        {
            // The one-second delay is added to both the ducking and the lock time; a 2 s clip
            // holds both for 3 s.
            MusicHandler.Instance.SpeechAdd(clipLength + _fadeInTimeLength);
        }
        Invoke("AudioFinished", clipLength + _fadeInTimeLength);
    }

    public void PlayTurretDestroyed()
    {
        if (isAudioPlaying == true)
        {
            return;
        }

        float clipLength = 0;
        // Rolls 1..79, with up to four rerolls if it matches the previous roll.
        int rand = Random.Range(1, 80);

        // Raw rolls are compared, not clips, so a different roll in the same band still repeats
        // the clip.
        if (rand == lastTurrentDestroyedPlayed)
        {
            for(int i = 0; i <4; i++)
            {
                rand = Random.Range(1, 80);
                if(rand != lastTurrentDestroyedPlayed)
                {
                    break;
                }
            }
        }

        lastTurrentDestroyedPlayed = rand;
        if (rand > 0 && rand <= 20)
        {
            AudioPlayer.clip = Q_HastalaVista;
            clipLength = Q_HastalaVista.length;
        }

        if (rand > 20 && rand <= 40)
        {
            AudioPlayer.clip = Q_Rest_In_Pieces;
            clipLength = Q_Rest_In_Pieces.length;
        }

        if (rand > 40 && rand <= 60)
        {
            AudioPlayer.clip = Q_Too_Easy;
            clipLength = Q_Too_Easy.length;
        }

        // The last band is 61..79, which is 19 values.
        if (rand > 60)
        {
            AudioPlayer.clip = Q_Thats_Gotta_Hurt;
            clipLength = Q_Thats_Gotta_Hurt.length;
        }
        AudioPlayer.Stop();
        AudioPlayer.Play();
        isAudioPlaying = true;

        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.SpeechAdd(clipLength);
        }
        Invoke("AudioFinished", clipLength);
    }

    public void PlayAudioJump()
    {
        if(isAudioPlaying == true)
        {
            return;
        }

        float clipLength = 0;
        // Rolls 1..79 over four bands, and the last band has 19 values.
        int rand = Random.Range(1, 80);
        if (rand > 0 && rand <= 20)
        {
            AudioPlayer.clip = JumpSound1;
            clipLength = JumpSound1.length;
        }

        if (rand > 20 && rand <= 40)
        {
            AudioPlayer.clip = JumpSound2;
            clipLength = JumpSound2.length;
        }

        if (rand > 40 && rand <= 60)
        {
            AudioPlayer.clip = JumpSound3;
            clipLength = JumpSound3.length;
        }

        if (rand > 60)
        {
            AudioPlayer.clip = JumpSound4;
            clipLength = JumpSound4.length;
        }
        AudioPlayer.Stop();
        AudioPlayer.Play();
        isAudioPlaying = true;
        // No SpeechAdd here, so the music is not ducked for jump sounds.
        Invoke("AudioFinished", clipLength);
    }

    public void PlayItemPickupVocal()
    {
        if (isAudioPlaying == true)
        {
            return;
        }

        float clipLength = 0;
        // Rolls 1..99, and anything above 50 returns, so 50 of the 99 values play a line.
        int rand = Random.Range(1, 100);

        if (rand > 50)
        {
            return;
        }

        // lastItemPickup stores this gate roll; the clip itself comes from the separate roll
        // below.
        if (rand == lastItemPickup)
        {
            for (int i = 0; i < 10; i++)
            {
                rand = Random.Range(1, 80);
                if (rand != lastItemPickup)
                {
                    break;
                }
            }
        }

        lastItemPickup = rand;
        // Rolls 1..99: ItemPickup1 gets 1..19, the next three get 20 values each, and ItemPickup5
        // gets 80..99.
        rand = Random.Range(1, 100);
        if (rand >= 0 && rand < 20)
        {
            AudioPlayer.clip = ItemPickup1;
            clipLength = ItemPickup1.length;
        }

        if (rand >= 20 && rand < 40)
        {
            AudioPlayer.clip = ItemPickup2;
            clipLength = ItemPickup2.length;
        }

        if (rand >= 40 && rand < 60)
        {
            AudioPlayer.clip = ItemPickup3;
            clipLength = ItemPickup3.length;
        }

        if (rand >= 60 && rand < 80)
        {
            AudioPlayer.clip = ItemPickup4;
            clipLength = ItemPickup4.length;
        }

        if (rand >= 80)
        {
            AudioPlayer.clip = ItemPickup5;
            clipLength = ItemPickup5.length;
        }

        AudioPlayer.Stop();
        AudioPlayer.Play();
        isAudioPlaying = true;

        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.SpeechAdd(clipLength);
        }
        Invoke("AudioFinished", clipLength);
    }

    public void PlayerHit(bool instantPlay = false)
    {
        if (isAudioPlaying == true)
        {
            return;
        }

        float clipLength = 0;
        // The same 50-of-99 gate as item pickup; instantPlay does not change the path.
        int rand = Random.Range(1, 100);
        if(rand > 50)
        {
            return;
        }

        if (rand == lastHit)
        {
            for (int i = 0; i < 10; i++)
            {
                rand = Random.Range(1, 80);
                if (rand != lastHit)
                {
                    break;
                }
            }
        }


        // As with pickups, the value stored here is not the roll that chooses the clip.
        lastHit = rand;
        // Rolls 1..119: six bands of 20, one for each hit clip.
        rand = Random.Range(1, 120);
        if (rand >= 0 && rand < 20)
        {
            AudioPlayer.clip = Hit1;
            clipLength = Hit1.length;
        }

        if (rand >= 20 && rand < 40)
        {
            AudioPlayer.clip = Hit2;
            clipLength = Hit2.length;
        }

        if (rand >= 40 && rand < 60)
        {
            AudioPlayer.clip = Hit3;
            clipLength = Hit3.length;
        }

        if (rand >= 60 && rand < 80)
        {
            AudioPlayer.clip = Hit4;
            clipLength = Hit4.length;
        }

        if (rand >= 80 && rand < 100)
        {
            AudioPlayer.clip = Hit5;
            clipLength = Hit5.length;
        }

        if (rand >= 100)
        {
            AudioPlayer.clip = Hit6;
            clipLength = Hit6.length;
        }

        AudioPlayer.Stop();
        AudioPlayer.Play();
        isAudioPlaying = true;
        // Like jump sounds, hit lines release the lock after the clip but do not duck the music.
        Invoke("AudioFinished", clipLength);
    }
}
