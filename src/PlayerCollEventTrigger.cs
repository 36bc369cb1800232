/*
 * Single-use trigger that starts the boss fight when the object named "Player" enters. It destroys
 * up to three assigned enemies, switches to boss music when a music handler exists, calls the boss
 * manager, then destroys itself so it cannot fire again.
 */
using UnityEngine;

public class PlayerCollEventTrigger : MonoBehaviour
{
    public GameObject EnemyDestroy1;
    public GameObject EnemyDestroy2;
    public GameObject EnemyDestroy3;

    private void OnTriggerEnter(Collider other)
    {
        if (other != null && other.gameObject != null && other.gameObject.name != null && other.gameObject.name == "Player")
        { 
            if (EnemyDestroy1 != null)
            {
                Destroy(EnemyDestroy1);
            }
            if (EnemyDestroy2 != null)
            {
                Destroy(EnemyDestroy2);
            }
            if (EnemyDestroy3 != null)
            {
                Destroy(EnemyDestroy3);
            }
            if (MusicHandler.Instance != null)
            {
                MusicHandler.Instance.PlayBossMusic();
            }

            BossManagerScript.Instance.StartBossFight();
            Destroy(gameObject);
        }
    }
}
