/*
 * A trigger volume keeps up to six assigned enemies hidden until an object named exactly Player
 * enters it. It then activates and triggers each enemy and destroys itself, so this happens only
 * once. DisableEnemies instead hides the enemies together with the volume. Unassigned slots are
 * skipped everywhere.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyAwareness : MonoBehaviour
{
    public GameObject enemy1;
    public GameObject enemy2;
    public GameObject enemy3;
    public GameObject enemy4;
    public GameObject enemy5;
    public GameObject enemy6;

    public void Start()
    {
        if(enemy1 != null)
        {
            enemy1.SetActive(false);
        }
        if(enemy2 != null)
        {
            enemy2.SetActive(false);
        }
        if(enemy3 != null)
        {
            enemy3.SetActive(false);
        }
        if(enemy4 != null)
        {
            enemy4.SetActive(false);
        }
        if(enemy5 != null)
        {
            enemy5.SetActive(false);
        }
        if(enemy6 != null)
        {
            enemy6.SetActive(false);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player")
        {
            TriggerEnemy(enemy1);
            TriggerEnemy(enemy2);
            TriggerEnemy(enemy3);
            TriggerEnemy(enemy4);
            TriggerEnemy(enemy5);
            TriggerEnemy(enemy6);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Unlike Start, this also deactivates the volume itself, so a later player entry triggers
    /// nothing.
    /// </summary>
    public void DisableEnemies()
    {
            if(enemy1 != null)
            {
                enemy1.SetActive(false);
            }
            if(enemy2 != null)
            {
                enemy2.SetActive(false);
            }
            if(enemy3 != null)
            {
                enemy3.SetActive(false);
            }
            if(enemy4 != null)
            {
                enemy4.SetActive(false);
            }
            if(enemy5 != null)
            {
                enemy5.SetActive(false);
            }
            if(enemy6 != null)
            {
                enemy6.SetActive(false);
            }
            gameObject.SetActive(false);        
    }

    /// <summary>
    /// Activating the enemy first is required: a component on an inactive object reports
    /// isActiveAndEnabled as false, so the EnemyAI check would fail. The flag set here survives the
    /// EnemyAI Start that runs after activation.
    /// </summary>
    private void TriggerEnemy(GameObject enemy)
    {
        if(enemy == null)
        {
            return;
        }

        enemy.SetActive(true);
        EnemyAI enemyAI = enemy.GetComponent<EnemyAI>();
        if (enemyAI != null && enemyAI.isActiveAndEnabled)
        {
            enemyAI.TriggerEnemy();
        }
    }
}
