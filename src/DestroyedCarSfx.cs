/*
 * Plays one of three destruction clips at a random pitch when this trigger touches an object on
 * the "Level" layer.
 */
using UnityEngine;

public class DestroyedCarSfx : MonoBehaviour
{
    public AudioSource AudioPlayer;
    public AudioClip   DestroyedSfx1;
    public AudioClip   DestroyedSfx2;
    public AudioClip   DestroyedSfx3;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Level"))
        {
            // The integer overload excludes 60, so rolls run 0 to 59 in bands of twenty; a roll of
            // 0 matches no band and replays the clip the source already holds.
            int type = UnityEngine.Random.Range(0,60);

            if (type > 0 && type <= 20)
            {
                AudioPlayer.clip = DestroyedSfx1;
            }
            if (type > 20 && type <= 40)
            {
                AudioPlayer.clip = DestroyedSfx2;
            }
            if (type > 40)
            {
                AudioPlayer.clip = DestroyedSfx3;
            }

            AudioPlayer.Stop();
            AudioPlayer.pitch = UnityEngine.Random.Range(0.75f, 1.2f);

            if (TimeManager.Instance.IsSlowMotion())
            {
                // Slow motion replaces the normal 0.75 to 1.2 pitch with a lower band.
                AudioPlayer.pitch = UnityEngine.Random.Range(0.4f, 0.6f);
            }
            AudioPlayer.Play();
        }
    }
}
