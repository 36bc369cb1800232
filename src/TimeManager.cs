using UnityEngine;

/// <summary>
/// Bullet time and the gaps between shots. In slow motion game time runs at slowMotionScale, so the
/// gaps are scaled by it and the player fires at the same real pace.
/// </summary>
public class TimeManager : MonoBehaviour
{
    public float slowMotionScale = 0.5f;
    public float pistolRate = 0.3f;
    public float mp4Rate = 0.1f;

    private bool _isSlowMotion;

    private static TimeManager _instance;
    public static TimeManager Instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        _instance = this;
    }

    public void DoSlowMotion()
    {
        Time.timeScale = slowMotionScale;
        _isSlowMotion = true;
    }

    public void StopSlowMotion()
    {
        Time.timeScale = 1f;
        _isSlowMotion = false;
    }

    public bool IsSlowMotion()
    {
        return _isSlowMotion;
    }

    public float GetPistolRate()
    {
        return _isSlowMotion ? pistolRate * slowMotionScale : pistolRate;
    }

    public float GetMp4Rate()
    {
        return _isSlowMotion ? mp4Rate * slowMotionScale : mp4Rate;
    }
}
