/*
 * Enlarges this object by 20% on x and y when the pointer enters and replays the MenuSelect clip
 * from the start. When the pointer leaves, it restores the scale recorded in Start.
 */
using UnityEngine;

public class OnMouseScale : MonoBehaviour
{
    public AudioClip MenuSelect;

    private AudioSource AudioPlayer;
    float XScale = 5f;
    float YScale = 4f;
    public void Start()
    {
        //  nomralize size
        XScale = transform.localScale.x;
        YScale = transform.localScale.y;
        // Needs an AudioSource on this same object.
        AudioPlayer = GetComponent<AudioSource>();
        AudioPlayer.clip = MenuSelect;

    }
    public void PointerEnter()
    {
        transform.localScale = new Vector3(XScale * 1.2f, YScale * 1.2f, transform.localScale.z);
        AudioPlayer.Stop();
        AudioPlayer.Play();
    }
    public void PointerExit()
    {
        //  back to maxSize
        transform.localScale = new Vector3(XScale, YScale, transform.localScale.z);
    }
}
