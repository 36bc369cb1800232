/*
 * Switches one UI image between two alphas with the same tint: 80/255 (about 31%) for transparent
 * and 225/255 (about 88%) for visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundHandler : MonoBehaviour
{
    public Image BackgroundImage;
    public MenuAnimation MenuAnimation;
    public void MakeTransparentBackground()
    {
        BackgroundImage.color = new Color32(255, 255, 225, 80);
    }

    public void MakeVisibleBackground()
    {
        BackgroundImage.color = new Color32(255, 255, 225, 225);
    }


}
