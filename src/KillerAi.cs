/*
 * Drives an enemy that sets its NavMeshAgent's destination to the player every frame, plays a
 * random voice clip at spaced intervals, and dies when trigger contacts push its health below 1.
 * Start resolves the agent, the player's transform, the audio source and the four-entry sound list
 * that Update indexes. A corner queue filled by SetupPath feeds MoveAlongPath and GetNextCorner,
 * which step the transform itself toward each path corner. Update returns at once while
 * PauseMenu.IsPaused is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class KillerAI : MonoBehaviour
{
    private Transform playersTransform;
    [SerializeField]
    private NavMeshAgent enemyNavMeshAgent;

    private bool _hasPath;

    private NavMeshAgent _agent;
    private Queue<Vector3> _cornerQueue;
    private Vector3 _currentDestination;
    private Vector3 _direction;
    private float _currentDistance;

    #region KillerSound

    /// <summary>
    /// Pairs a clip with a label and its length in seconds; the length feeds the talk cooldown in
    /// Update.
    /// </summary>
    class KillerSound
    {
        public AudioClip Audio { get; }
        public string Name { get; }
        public float Length { get; }

        public KillerSound(AudioClip audio, string name, float length)
        {
            Audio = audio;
            Name = name;
            Length = length;
        }
    }

    private List<KillerSound> sounds = new List<KillerSound>();

    #endregion


    private float _health = 100f;
    public GameObject Explosion;
    public GameObject MechParts;
    public AudioClip Talk1;
    public AudioClip Talk2;
    public AudioClip Talk3;
    public AudioClip Talk4;
    private float _nextTalkTime;
    private AudioSource AudioPlayer;
    void Start()
    {
        enemyNavMeshAgent = GetComponent<NavMeshAgent>();
        // Reading .transform on the search result throws if no PlayerMove exists in the scene.
        playersTransform = FindObjectOfType<PlayerMove>().transform;
        enemyNavMeshAgent = GetComponent<NavMeshAgent>();
        enemyNavMeshAgent.isStopped = false;
        enemyNavMeshAgent.SetDestination(playersTransform.position);
        AudioPlayer = GetComponent<AudioSource>();
        // Each Talk clip must be assigned, since .length is read from it here.
        sounds.Add(new KillerSound(Talk1, "Talk1", Talk1.length));
        sounds.Add(new KillerSound(Talk2, "Talk2", Talk2.length));
        sounds.Add(new KillerSound(Talk3, "Talk3", Talk3.length));
        sounds.Add(new KillerSound(Talk4, "Talk4", Talk4.length));

        // The first line can play no earlier than two seconds after spawn.
        _nextTalkTime = Time.time + 2;

    }

    // Update is called once per frame
    void Update()
    {
        // If game is paused, skip all logic
        if (PauseMenu.IsPaused) return;

        enemyNavMeshAgent.SetDestination(playersTransform.position);
        MoveAlongPath();

        if(Time.time > _nextTalkTime)
        {
            // The integer Random.Range excludes its upper bound, so r is 0 to 3, matching the four
            // entries in sounds.
            int r = Random.Range(0, 4);
            var sound = sounds[r];
            // The cooldown counts from the start of the clip, so the silent gap after it is 2 to
            // 3.1 s; a 1.5 s clip started at time 10 sets the next talk between 13.5 and 14.6.
            _nextTalkTime = Time.time + Random.Range(2f, 3.1f) + sound.Length;
            AudioPlayer.clip = sound.Audio;
            AudioPlayer.pitch = Random.Range(0.9f, 1.1f);

            // Slow motion replaces the pitch chosen above with the lower 0.5–0.75 range.
            if(TimeManager.Instance.IsSlowMotion())
            {
                AudioPlayer.pitch = Random.Range(0.5f, 0.75f);
            }
            AudioPlayer.Stop();
            AudioPlayer.Play();
        }
    }

    /// <summary>
    /// Loads every corner of path into a fresh queue and makes the first one the current target;
    /// MoveAlongPath does nothing until _hasPath is set here.
    /// </summary>
    private void SetupPath(NavMeshPath path)
    {
        _cornerQueue = new Queue<Vector3>();

        foreach (var corner in path.corners)
        {
            _cornerQueue.Enqueue(corner);
        }
        GetNextCorner();
        _hasPath = true;

    }

    /// <summary>
    /// Steps toward the current corner each frame; the next corner is taken once the current one
    /// is within 1 unit (squared distance 1).
    /// </summary>
    private void MoveAlongPath()
    {
        if (_hasPath)
        {

            _currentDistance = (_currentDestination - this.transform.position).sqrMagnitude;

            if (_currentDistance > 1)
            {
                this.transform.position += _direction * 0.4f * Time.deltaTime;
            }
            else
            {
                GetNextCorner();
            }

        }
    }

    private void GetNextCorner()
    {
        if (_cornerQueue.Count > 0)
        {
            _currentDestination = _cornerQueue.Dequeue();
            // _direction is not normalized, so MoveAlongPath covers 40% of this offset per second
            // whatever its length: a corner 10 units away is approached at 4 units/s and counts as
            // reached after about 2.25 s, once within 1 unit.
            _direction = _currentDestination - this.transform.position;
            _hasPath = true;
        }
        else
        {
            // An empty queue ends path following until SetupPath runs again.
            _hasPath = false;
        }
    }



    void OnTriggerEnter(Collider other)
    {
        // Already dead this frame: Destroy is deferred, so later contacts are ignored.
        if (_health < 1) return;

        // The checks below are separate ifs, so one collider matching several is charged for each;
        // ten hits of 10.1 from full health leave -1 and destroy the enemy, while nine leave 9.1.
        if (other.name == "Rpg_Bullet")
        {
            _health -= 10.1f;
        }

        if (other.gameObject.name == "ExploSphere")
        {
            // Assigns rather than subtracts, so an explosion sphere kills outright.
            _health = -10.1f;
        }

        // Bullet layer is 6
        if (other.gameObject.layer == 6)
        {
            _health -= 10.1f;
            // Layer-6 objects are consumed on contact.
            Destroy(other.gameObject);
        }

        // ShotGun shell
        if (other.gameObject.tag == "Bullet")
        {
            // Also an assignment below 1, so a Bullet-tagged contact is fatal in one hit.
            _health = -7.1f;
        }

        if (_health < 1)
        {
            Instantiate(Explosion, this.transform.position, this.transform.rotation);


            Instantiate(MechParts, this.transform.position, this.transform.rotation).transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

            // Deregisters by the transform's instance ID before the object is destroyed.
            EnemyManager.Instance.RemoveInstanceRegistration(gameObject.transform.GetInstanceID());
            Destroy(gameObject);
        }
    }
}
