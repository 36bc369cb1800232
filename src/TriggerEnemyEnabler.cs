/*
 * Keeps up to five enemies hidden until the player walks into this trigger, then wakes them and
 * removes itself. Waking an enemy enables it and, when the components are present, starts its
 * EnemyAI and places its UfoAI. DisableEnemies hides the enemies again and deactivates this
 * trigger.
 */
using UnityEngine;

public class TriggerEnemyEnabler : MonoBehaviour
{
    public GameObject enemy1;
    public GameObject enemy2;
    public GameObject enemy3;
    public GameObject enemy4;
    public GameObject enemy5;

    private bool _activateEnemies;

    private void Start()
    {
        if (enemy1 != null)
        {
            enemy1.SetActive(false);
        }

        if (enemy2 != null)
        {
            enemy2.SetActive(false);
        }

        if (enemy3 != null)
        {
            enemy3.SetActive(false);
        }

        if (enemy4 != null)
        {
            enemy4.SetActive(false);
        }
        
        if (enemy5 != null)
        {
            enemy5.SetActive(false);
        }
    }
    
    /// <summary>
    /// Hides every assigned enemy and then this trigger object, so OnTriggerEnter cannot fire until
    /// something reactivates it.
    /// </summary>
    public void DisableEnemies()
    {
        if (enemy1 != null)
        {
            enemy1.SetActive(false);
        }

        if (enemy2 != null)
        {
            enemy2.SetActive(false);
        }

        if (enemy3 != null)
        {
            enemy3.SetActive(false);
        }

        if (enemy4 != null)
        {
            enemy4.SetActive(false);
        }
        
        if (enemy5 != null)
        {
            enemy5.SetActive(false);
        }
        
        gameObject.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        // Matches the entering object by the exact name Player, not by tag.
        if (other.gameObject.name == "Player")
        {
            ActivateEnemy(enemy1);
            ActivateEnemy(enemy2);
            ActivateEnemy(enemy3);
            ActivateEnemy(enemy4);
            ActivateEnemy(enemy5);

            // Destroying the trigger makes it fire only once.
            Destroy(gameObject);
        }
    }

    public void ActivateEnemies()
    {
    }

    /// <summary>
    /// Empty slots are skipped. The enemy is enabled before its EnemyAI or UfoAI is called.
    /// </summary>
    private void ActivateEnemy(GameObject enemy)
    {
        if (enemy != null)
        {
            enemy.SetActive(true);
            EnemyAI enemyAI = enemy.GetComponent<EnemyAI>();

            if (enemyAI != null)
            {
                enemyAI.TriggerEnemy();
            }

            UfoAI ufoAI = enemy.GetComponent<UfoAI>();

            if (ufoAI != null)
            {
                ufoAI.InitUfoPosition();
            }
        }
    }
}
