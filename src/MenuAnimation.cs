/*
 * Keeps the main menu hidden until an AnimationHandler reports that its animation ended. It then
 * shows the menu, cursor and title, resets any saved checkpoint and tells MusicHandler the game is
 * coming from the menu. While the title is shown, Update moves the alpha of the title outline and
 * background glow up and down between 0 and 255. HideTitle and ShowTitle toggle the title and
 * start or stop that pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuAnimation : MonoBehaviour
{
    public GameObject CursorObj;
    public GameObject Menu;
    public GameObject BlackPanel;
    public GameObject TitleText;
    public GameObject TitleOutline;
    public GameObject TitleBackgroundGlow;
    public AnimationHandler animationEvent;

    private Image _titleOutlineImage;
    private Image _titleBackgroundGlowImage;
    
    /// <summary>
    /// Alpha values step by 3 and are held to 0..255 by the limit checks below.
    /// </summary>
    private int _glowValue = 10;
    private bool _glowIsAdd = true;
    
    private int _outlineValue = 10;
    private bool _outlineIsAdd = true;

    private bool _titleIsActive;

    // Start is called before the first frame update
    private void Start()
    {
        // Subscribed here and removed inside the handler, so the reveal runs once per
        // subscription.
        animationEvent.animationEndEvent += this.animationEndEvent;
        Cursor.visible = false;
        CursorObj.SetActive(false);
        Menu.SetActive(false);
        TitleText.SetActive(false);
        TitleOutline.SetActive(false);
        TitleBackgroundGlow.SetActive(false);
        
        _titleOutlineImage = TitleOutline.GetComponent<Image>();
        _titleBackgroundGlowImage = TitleBackgroundGlow.GetComponent<Image>();
    }

    private void animationEndEvent()
    {
        animationEvent.animationEndEvent -= this.animationEndEvent;
       
        // The colors are set before the title objects are activated, so their first visible frame
        // already uses the starting alpha of 10.
        _titleOutlineImage.color = new Color32(255, 255, 225, (byte) _outlineValue);
        _titleBackgroundGlowImage.color = new Color32(255, 255, 225, (byte) _glowValue);
           
        BlackPanel.SetActive(false);
        CursorObj.SetActive(true);
        Cursor.visible = true;
        Menu.SetActive(true);
        TitleText.SetActive(true);
        
        TitleOutline.SetActive(true);
        TitleBackgroundGlow.SetActive(true);
        _titleIsActive = true;
        
        if (CheckpointManager.Instance != null)
        {
            CheckpointManager.Instance.SetDefault();
        }

        if (MusicHandler.Instance != null)
        {
            MusicHandler.Instance.isFromMenu = true;
        }
    }

    public void HideTitle()
    {
        TitleText.SetActive(false);
        TitleOutline.SetActive(false);
        TitleBackgroundGlow.SetActive(false);
        _titleIsActive = false;
    }

    public void ShowTitle()
    {
        TitleText.SetActive(true);
        TitleOutline.SetActive(true);
        TitleBackgroundGlow.SetActive(true);
        _titleIsActive = true;
    }
    // Update is called once per frame
    void Update()
    {
        // Each frame moves both alphas in their current direction; crossing a limit clamps the
        // value and reverses the direction. Example: the outline at 253 rises to 256, is set to
        // 255 and starts falling; at 1 it drops to -2, is set to 0 and rises again. Both start at
        // 10 and rising, so they move together. The speed follows the frame rate.
        if (_titleIsActive)
        {
            if (_outlineIsAdd)
            {
                _outlineValue += 3;
            }
            else
            {
                _outlineValue -= 3;
            }

            if (_glowIsAdd)
            {
                _glowValue += 3;
            }
            else
            {
                _glowValue -= 3;
            }

            if (_glowValue > 254)
            {
                _glowIsAdd = false;
                _glowValue = 255;
            }

            if (_outlineValue > 254)
            {
                _outlineIsAdd = false;
                _outlineValue = 255;
            }

            if (_glowValue < 1)
            {
                _glowIsAdd = true;
                _glowValue = 0;
            }

            if (_outlineValue < 1)
            {
                _outlineIsAdd = true;
                _outlineValue = 0;
            }

            _titleOutlineImage.color = new Color32(255, 255, 225, (byte) _outlineValue);
            _titleBackgroundGlowImage.color = new Color32(255, 255, 225, (byte) _glowValue);
        }

    }
}
