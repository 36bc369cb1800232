/*
 * A one-shot trigger that hands off to another trigger. At Start it disables that trigger's
 * enemies and hides the optional checkpoint trigger. It then activates the other trigger and
 * destroys itself, either when the player enters, which also shows the checkpoint, or 0.2 s after
 * ActivateTrigger.
 */
using UnityEngine;

public class TriggerAnotherTrigger : MonoBehaviour
{
    public GameObject AnotherTrigger;
    public GameObject AnotherCheckpointTrigger;

    private bool _activateTrigger = false;

    float _activateTime = 1f;


    public void Start()
    {
        AnotherTrigger.GetComponent<TriggerEnemyEnabler>().DisableEnemies();

        if (AnotherCheckpointTrigger != null)
        {
            AnotherCheckpointTrigger.SetActive(false);
        }
    }
    public void Update()
    {
        if (_activateTrigger && Time.time > _activateTime)
        {
            _activateTrigger = false;
            AnotherTrigger.SetActive(true);
            Destroy(gameObject);
        }
    }

    public void ActivateTrigger()
    {
        // Update acts on the first frame more than 0.2 s later; the initial _activateTime matters
        // only while the flag is false.
        _activateTime = Time.time + 0.2f;
        _activateTrigger = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        // Matches only an object named exactly Player.
        if (other.gameObject.name == "Player")
        {
            if (AnotherTrigger != null)
            {
                AnotherTrigger.SetActive(true);
            }

            if (AnotherCheckpointTrigger != null)
            {
                AnotherCheckpointTrigger.SetActive(true);
            }

            Destroy(gameObject);
        }
    }
}
