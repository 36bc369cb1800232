/*
 * Saves its checkpoint when an object named Player enters the trigger, then removes itself so each
 * checkpoint saves only once.
 */
using UnityEngine;

public class CheckpointHandler : MonoBehaviour
{
    public Checkpoints Checkpoint;

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            CheckpointManager.Instance.SaveCheckpoint(Checkpoint);
            GameObject.Destroy(this.gameObject);
        }
    }
}
