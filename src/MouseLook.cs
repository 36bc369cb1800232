using UnityEngine;

/// <summary>
/// Sits on the player's camera. Once unblocked, the mouse's x turns the player's body and its y
/// tilts the camera within ±90 degrees; the zoomed Mp4 uses the slow sensitivity.
/// </summary>
public class MouseLook : MonoBehaviour
{
    public Transform playerBody;
    public float normalSensitivity = 2f;
    public float slowSensitivity = 0.5f;

    private float _sensitivity;
    private float _xRotation;
    private bool isBlocked = true;

    void Awake()
    {
        _sensitivity = normalSensitivity;
    }

    void Update()
    {
        if (isBlocked || PauseMenu.IsPaused)
        {
            return;
        }

        _xRotation = Mathf.Clamp(_xRotation - Input.GetAxis("Mouse Y") * _sensitivity, -90f, 90f);
        transform.localRotation = Quaternion.Euler(_xRotation, 0f, 0f);
        playerBody.localRotation *= Quaternion.Euler(0f, Input.GetAxis("Mouse X") * _sensitivity, 0f);
    }

    public void UnblockPlayerMove()
    {
        isBlocked = false;
    }

    public void SetSensitiveToSlow()
    {
        _sensitivity = slowSensitivity;
    }

    public void SetSensitiveToNormal()
    {
        _sensitivity = normalSensitivity;
    }
}
