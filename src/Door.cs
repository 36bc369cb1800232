using UnityEngine;

/// <summary>
/// Sits on a "BaseDoor" trigger. It opens when the player enters with the keycard it asks for (any
/// player when it asks for none); once strictly closed it stays shut.
/// </summary>
public class Door : MonoBehaviour
{
    public bool isRedKey;
    public bool isBlueKey;
    public bool isGreenKey;

    public bool strictlyClosed;
    public Animator DoorAnimator;

    private bool _isOpened;

    public bool IsOpened
    {
        get { return _isOpened && !strictlyClosed; }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name != "Player" || strictlyClosed)
        {
            return;
        }

        PlayerInventory inventory = other.GetComponent<PlayerInventory>();
        if ((isRedKey && !inventory.hasRed) || (isBlueKey && !inventory.hasBlue) || (isGreenKey && !inventory.hasGreen))
        {
            return;
        }

        _isOpened = true;
        if (DoorAnimator != null)
        {
            DoorAnimator.SetBool("isOpen", true);
        }
    }
}
