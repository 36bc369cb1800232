/*
 * Static flags and one event, updated by callbacks that take a string: zoom endings, animation end
 * and self-deactivation set flags shared by every instance, and the shell-out call is relayed to
 * subscribers.
 */
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour {
    public static bool IsAnimationRunning = false;
    public static bool isFootActive = false;
    public static bool IsMp4ZoomFinished = false;
    public static bool IsMp4ZoomBackFinished = true;

    /// <summary>
    /// The two zoom flags always change as a pair, so once either handler has run, exactly one of
    /// them is true.
    /// </summary>
    public void AnimationMp4ZoomEndEvent(string s) {
        IsMp4ZoomFinished = true;
        IsMp4ZoomBackFinished = false;
    }

    public void AnimationMp4ZoomBackEndEvent(string s) {
        IsMp4ZoomFinished = false;
        IsMp4ZoomBackFinished = true;
    }
   
    public void AnimationEndEvevnt(string s) {
        IsAnimationRunning = false;
    }

    public delegate void OnShotgunShellOut();
    public event OnShotgunShellOut onShotgunShellOut;

    public void ShotgunShellOut(string s) {
        if (onShotgunShellOut != null) {
            onShotgunShellOut.Invoke();
        }
    }


    public void AnimationEndSetInactive(string s) {
        if (this.gameObject != null) {
            this.gameObject.SetActive(false);
            isFootActive = false;
        }
    }
}
