/*
 * Opens a garage door the first time the object named Player enters its trigger. It plays the door
 * sound, activates up to three enemies that were hidden at Start, and tells each one's EnemyAI to
 * begin. The trigger object then removes itself 8 seconds later.
 */
using UnityEngine;

public class GarageAnimScript : MonoBehaviour
{
    public Animator GarageAnimator;
    public AudioSource GarageAudioSource;

    public GameObject enemy1;
    public GameObject enemy2;
    public GameObject enemy3;

    /// <summary>
    /// The initial 100 is never used on its own: Update checks it only after a trigger has reset it
    /// to the trigger time plus 8.
    /// </summary>
    private float _deleteTime = 100;
    private bool _isTriggered = false;

    void Update()
    {
        if(_isTriggered && Time.time > _deleteTime)
        {
            Destroy(gameObject);
        }
    }


    public void Start()
    {
        // 최초에는 비활성화
        if (enemy1 != null) enemy1.SetActive(false);
        if (enemy2 != null) enemy2.SetActive(false);
        if (enemy3 != null) enemy3.SetActive(false);
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Player" && !_isTriggered)
        {
            GarageAnimator.SetInteger("GoUp", 5);
            GarageAudioSource.Play();

            // 활성화
            if (enemy1 != null)
            {
                enemy1.SetActive(true);
                TriggerEnemy(enemy1);
            }

            if (enemy2 != null)
            {
                enemy2.SetActive(true);
                TriggerEnemy(enemy2);
            }

            if (enemy3 != null)
            {
                enemy3.SetActive(true);
                TriggerEnemy(enemy3);
            }

            // Setting the flag makes later Player entries do nothing and arms the removal check in
            // Update.
            _isTriggered = true;
            _deleteTime = Time.time + 8f;
        }

    }

    private void TriggerEnemy(GameObject enemy)
    {
        if (enemy == null) return;

        // Enemy의 행동 시작
        EnemyAI ai = enemy.GetComponent<EnemyAI>();
        // Enemies without an EnemyAI are shown but not started.
        if (ai != null)
        {
            ai.TriggerEnemy();
        }
    }
}
