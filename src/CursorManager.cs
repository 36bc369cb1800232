using UnityEngine;

/// <summary>
/// Swaps in a custom cursor texture and leaves the cursor visible and free to move.
/// </summary>
public class CursorManager : MonoBehaviour
{
    [SerializeField] private Texture2D cursorTexture;

    private Vector2 cursorHotspot;

    // Start is called before the first frame update
    void Start()
    {
        // Centres the hotspot. Integer halves are used, so a 33x33 texture gives a hotspot of
        // (16,16).
        cursorHotspot = new Vector2(cursorTexture.width / 2, cursorTexture.height / 2);
        Cursor.SetCursor(cursorTexture, cursorHotspot, CursorMode.Auto);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void OnTriggerEnter(Collider other)
    {
    }
}
