/*
 * A scene-wide singleton turns objects tagged FlyingObjectPath into named points, each with a list
 * of nearby neighbours, and then hides the markers. FindNearestPlace hands those points out one
 * per instance id. Two dictionaries are kept in step: instance id to point name, and point name to
 * a placeholder byte that serves as a taken-set. FindNearestPlace first calls
 * RemoveInstanceRegistration, so an instance can reclaim its own point. The manager also keeps a
 * plain list of enemies maintained through AddEnemy and RemoveEnemy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyManager : MonoBehaviour
{
    public static EnemyManager Instance {
        get {
            return _instance;
        }
    }

    public List<Enemy> enemiesInTrigger = new List<Enemy>();
    List<PathNode> flyingObjecPaths = new List<PathNode>();
    Dictionary<string, PathNode> _paths = new Dictionary<string, PathNode>();
    /// <summary>
    /// The two registration maps must change together; RemoveInstanceRegistration and
    /// FindNearestPlace are the only methods that write them.
    /// </summary>
    Dictionary<int, string> _registrations_ufo = new Dictionary<int, string>();
    Dictionary<string, byte> _registrations_path = new Dictionary<string, byte>();

    private static EnemyManager _instance;

    /// <summary>
    /// A second manager destroys its whole GameObject and leaves the first one as Instance.
    /// </summary>
    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
    }

    private class PathNode
    {
        public string Name { get; private set; }
        public Vector3 Position { get; private set; }
        public List<PathVector> neighbours { get; private set; }

        public PathNode(string name, Vector3 position, List<PathVector> neighbours)
        {
            this.Name = name;
            this.Position = position;
            this.neighbours = neighbours;
        }
        internal void SortNeighbours()
        {
            this.neighbours = this.neighbours.OrderBy(o => o.Distance).ToList();
        }

    }

    private class PathVector
    {
        public string Name { get; private set; }
        public float Distance { get; private set; }
        public Vector3 Position { get; private set; }

        public PathVector(string name, float distance, Vector3 position)
        {
            this.Name = name;
            this.Distance = distance;
            this.Position = position;
        }
    }

    /// <summary>
    /// Unknown ids are ignored; a known id frees its point for other instances.
    /// </summary>
    internal void RemoveInstanceRegistration(int instanceId)
    {
        if (_registrations_ufo.ContainsKey(instanceId))
        {
            string pathName = _registrations_ufo[instanceId];
            _registrations_ufo.Remove(instanceId);
            _registrations_path.Remove(pathName);
        }
    }

    /// <summary>
    /// Frees this instance's old point, then claims the nearest unclaimed one. When all are taken
    /// it returns the nearest point without registering it, and with no points at all sortedPaths[0]
    /// throws.
    /// </summary>
    internal Vector3 FindNearestPlace(int instanceId, Vector3 position)
    {
        List<PathVector> pathVectors = new List<PathVector>();
        RemoveInstanceRegistration(instanceId);
        foreach( KeyValuePair<string, PathNode> kv in _paths)
        {
            var dist = Vector3.Distance(position, kv.Value.Position);
            PathVector pathVector = new PathVector(kv.Key, dist, kv.Value.Position);
            pathVectors.Add(pathVector);
        }
        // Example: if point A is 3 units away and claimed by another id while B is 7 units away
        // and free, the loop skips A, registers B and returns it.
        List<PathVector> sortedPaths = pathVectors.OrderBy(o=>o.Distance).ToList();
        foreach(PathVector p in sortedPaths)
        {
            if (!_registrations_path.ContainsKey(p.Name))
            {
                _registrations_ufo.Add(instanceId, p.Name);
                _registrations_path.Add(p.Name, 0);
                return p.Position;
            }
        }
        return sortedPaths[0].Position;
    }

    /// <summary>
    /// Points are built here in Start, so a FindNearestPlace call made before this finds an empty
    /// _paths.
    /// </summary>
    void Start()
    {
        GameObject[] allPaths = GameObject.FindGameObjectsWithTag("FlyingObjectPath");

        GeneratePaths(allPaths);
    }

    /// <summary>
    /// Pairs each marker with every other marker within 12 units: markers at x=0, 5 and 20 make the
    /// first two neighbours of each other and leave the third with none. Skipping by name also
    /// skips other markers that share the name. Only the first marker of a repeated name enters
    /// _paths, while every node goes into flyingObjecPaths.
    /// </summary>
    private void GeneratePaths(GameObject[] paths)
    {
        for (int i = 0; i < paths.Length; i++)
        {
            Vector3 pos1 = paths[i].transform.position;
            List<PathVector> neighbours = new List<PathVector>();

            for (int j = 0; j < paths.Length; j++)
            {
                if (paths[i].gameObject.name == paths[j].gameObject.name) continue;

                Vector3 pos2 = paths[j].transform.position;
                float distance = Vector3.Distance(pos1, pos2);
                if (distance < 12)
                {
                    PathVector pathVector = new PathVector(paths[j].gameObject.name, distance, pos2);
                    neighbours.Add(pathVector);
                }
            }

            var pathNode = new PathNode(paths[i].gameObject.name, pos1, neighbours);
            if (!_paths.ContainsKey(pathNode.Name))
            {
                _paths.Add(pathNode.Name, pathNode);
            }


            pathNode.SortNeighbours();
            flyingObjecPaths.Add(pathNode);
        }
        // Markers are deactivated only after every position is read; FindGameObjectsWithTag
        // returns only active objects, so later tag searches miss them.
        for (int i = 0; i < paths.Length; i++)
        {
            paths[i].SetActive(false);
        }
    }

    public void AddEnemy(Enemy enemy)
    {
        enemiesInTrigger.Add(enemy);
    }

    public void RemoveEnemy(Enemy enemy)
    {
        enemiesInTrigger.Remove(enemy);
    }
}
