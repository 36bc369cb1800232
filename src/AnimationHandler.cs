/*
 * Rebroadcasts an AnimationEnd call as a parameterless event to any subscribers; the string
 * argument is ignored.
 */
using UnityEngine;

public class AnimationHandler : MonoBehaviour
{
    public event AnimationEndEvent animationEndEvent;
    public delegate void AnimationEndEvent();

    public void AnimationEnd(string s)
    {
        if (animationEndEvent != null)
        {
            animationEndEvent();
        }
    }

}
