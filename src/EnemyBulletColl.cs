/*
 * A bullet that removes itself 0.4 seconds after Fire is called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;


public class EnemyBulletColl : MonoBehaviour
{
    public void Fire()
    {
        Destroy(gameObject, 0.4f);
    }
}
