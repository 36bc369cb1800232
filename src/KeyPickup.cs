/*
 * Gives the player the keys flagged on this pickup, updates the key display, then removes the
 * pickup.
 */
using UnityEngine;

public class KeyPickup : MonoBehaviour
{
    public bool isRedKey;
    public bool isBlueKey;
    public bool isGreenKey;

    private void OnTriggerEnter(Collider other)
    {
        // Matches by tag, and destroys the pickup on any Player contact even if no key flag is
        // set; with several flags set, one pickup grants several keys.
        if (other.CompareTag("Player"))
        {
            if (isRedKey)
            {
                other.GetComponent<PlayerInventory>().hasRed = true;
                CanvasManager.Instance.UpdateKeys("red");
            }
            if(isBlueKey)
            {
                other.GetComponent<PlayerInventory>().hasBlue = true;
                CanvasManager.Instance.UpdateKeys("blue");
            }
            if(isGreenKey)
            {
                other.GetComponent<PlayerInventory>().hasGreen = true;
                CanvasManager.Instance.UpdateKeys("green");
            }    
            Destroy(gameObject);
        }
    }
}
