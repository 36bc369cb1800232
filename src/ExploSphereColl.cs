using UnityEngine;

public class ExploSphereColl : MonoBehaviour {

	//dodany prefab do instancji
	public GameObject ExploCube;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    private void OnTriggerEnter(Collider other)
    {
        // Matches the exact object name, not a tag; the debris prefab must carry a Rigidbody.
        if (other.gameObject.name=="Glass"){
        GameObject ex_cube_go = Instantiate(ExploCube, transform.position, transform.rotation);
        // Launches debris from this sphere towards the glass centre at speed 30.
        ex_cube_go.GetComponent<Rigidbody>().velocity=(other.gameObject.transform.position- this.transform.position).normalized*30;
        }
    }
}
