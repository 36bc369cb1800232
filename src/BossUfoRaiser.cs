/*
 * Spawns drones for the boss fight: each method places a Ufo copy at its side's start marker and
 * has its UfoAI animate from there to that side's move-to marker.
 */
using UnityEngine;

public class BossUfoRaiser : MonoBehaviour
{
    public GameObject Ufo;

    public GameObject UfoLeftStarterPos;
    public GameObject UfoRightStarterPos;
    public GameObject UfoLeftStarterMoveToPos;
    public GameObject UfoRightStarterMoveToPos;

    public void CreateLeftSideUfo() {
        var go = Instantiate(Ufo, UfoLeftStarterPos.transform.position, UfoLeftStarterPos.transform.rotation);
        // The prefab must carry a UfoAI component; the start point is read from the marker that
        // the copy was just placed at.
        go.GetComponent<UfoAI>().Animate(UfoLeftStarterPos.transform.position, UfoLeftStarterMoveToPos.transform.position, 1f);

    }

    public void CreateRightSideUfo() {
        var go = Instantiate(Ufo, UfoRightStarterPos.transform.position, UfoRightStarterPos.transform.rotation);
        go.GetComponent<UfoAI>().Animate(UfoRightStarterPos.transform.position, UfoRightStarterMoveToPos.transform.position, 1f);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
