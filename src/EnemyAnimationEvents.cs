/*
 * Relays animation-clip events to subscribers: ShootAnimationEvent forwards its string argument
 * and does nothing when no handler is subscribed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyAnimationEvents : MonoBehaviour {
    public delegate void ShootAnimation(string s);
    public event ShootAnimation shootAnimation;

    public void ShootAnimationEvent(string s)
    {
        if (shootAnimation != null)
        {
            shootAnimation(s);
        }
    }
    
}
