/*
 * Launches mech rockets from the left or right launch hole when ShootRocket receives LEFT or
 * RIGHT; any other string does nothing. Each rocket is a MechRpgBullet instance given a velocity
 * of 50 straight at the player's transform, and that side's sound plays at a randomized pitch.
 */
using UnityEngine;

public class MechRocketHandler : MonoBehaviour
{

    public GameObject MechRpgBullet;

    public Transform RocketHoleLeftTrans;
    public Transform RocketHoleRightTrans;
    public AudioSource RocketLeftSfx;
    public AudioSource RocketRightSfx;

    public void ShootRocket(string s)
    {
        // Looked up on every call; throws if no PlayerMove is in the scene.
        Transform playersTransform = FindObjectOfType<PlayerMove>().transform;

        if (s == "LEFT")
        {
            var bullet = Instantiate(MechRpgBullet, RocketHoleLeftTrans.transform.position, this.transform.rotation);
            Rigidbody bulletRb = bullet.GetComponent<Rigidbody>();

            // Aims at the player's root position with no height offset, unlike the mech's gun
            // bullets.
            bulletRb.velocity = ((playersTransform.transform.position - RocketHoleLeftTrans.transform.position)).normalized * 50f;

            RocketLeftSfx.pitch = Random.Range(0.8f, 1.2f);
            // Bullet time replaces the 0.8–1.2 pitch with the lower 0.3–0.55 range.
            if (PlayerInventory.Instance != null && PlayerInventory.Instance.BulletTimeInProgress())
            {
                RocketLeftSfx.pitch = Random.Range(0.3f, 0.55f);
            }
            RocketLeftSfx.Play();
        }

        if (s == "RIGHT")
        {
            var bullet = Instantiate(MechRpgBullet, RocketHoleRightTrans.transform.position, this.transform.rotation);
            Rigidbody bulletRb = bullet.GetComponent<Rigidbody>();

            bulletRb.velocity = ((playersTransform.transform.position - RocketHoleRightTrans.transform.position)).normalized * 50f;

            RocketRightSfx.pitch = Random.Range(0.8f, 1.2f);
            if (PlayerInventory.Instance != null && PlayerInventory.Instance.BulletTimeInProgress())
            {
                RocketRightSfx.pitch = Random.Range(0.3f, 0.55f);
            }
            RocketRightSfx.Play();
        }
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
