using UnityEngine;

/// <summary>
/// Copies another object's position and rotation every frame. It stops once that object is
/// destroyed.
/// </summary>
public class FollowObject : MonoBehaviour {
    bool isReady;
    // follow this
    GameObject _object;
    //define wich object will be follow
    public void FollowThisObject(GameObject obj) {
        _object = obj;
        isReady = true;
    }

    // Update is called once per frame
    void Update() {
        if (isReady && _object) {
            transform.position = _object.transform.position;
            //follow custom rotation also
            transform.rotation = _object.transform.rotation;
        }
    }
}
