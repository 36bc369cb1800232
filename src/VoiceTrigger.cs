/*
 * Plays the voice line chosen by VocalExtend when an object named exactly Player enters this
 * trigger, then destroys this trigger's own GameObject.
 */
using UnityEngine;

public class VoiceTrigger : MonoBehaviour
{
    public PlayerExtendVocal VocalExtend;

    // Use this for initialization
    void Start()
    {

    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            if (VocalExtend == PlayerExtendVocal._Tps_Report)
            {
                Vocal.Instance.PlayTpsReport();
            }

            if (VocalExtend == PlayerExtendVocal._My_Gun_Is_Bigger)
            {
                Vocal.Instance.PlayMyGunIsBigger();
            }
            Destroy(gameObject);
        }
    }
}
