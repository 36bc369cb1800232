/*
 * Remembers the last collider tagged Enemy that entered or stayed in this object's trigger, and
 * GetMarkedEnemy returns it. Each contact starts a new one-second window in which _isNew stays
 * true. Update clears the flag after the window ends, but the stored transform is kept.
 */
using UnityEngine;

public class BulletCollHandler : MonoBehaviour
{
  
    private float _lifeTime = 1;
    private Transform _markedEnemy;
    private bool _isNew;
    /// <summary>
    /// Time.time at which _isNew lapses; each enemy contact sets it to now plus _lifeTime.
    /// </summary>
    private float _expiredTime;
    // Update is called once per frame
    void Update()
    {
        if (_isNew && Time.time > _expiredTime)
        {
            _isNew = false;
        }
    }
    
    /// <summary>
    /// get the last marked enemy
    /// </summary>
    public Transform GetMarkedEnemy()
    {
        if (_markedEnemy != null)
        {
            Debug.Log("CURRENT MARKED ENEMY:" + _markedEnemy.transform.name);
        }

        return _markedEnemy;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            Debug.Log("RPG DETECTED:" + other.name);
            _expiredTime = Time.time + _lifeTime;
            _markedEnemy = other.transform;
            _isNew = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            _expiredTime = Time.time + _lifeTime;
            _markedEnemy = other.transform;
            _isNew = true;
        }
    }
}
