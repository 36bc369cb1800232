using UnityEngine;

/// <summary>
/// A loose piece that is removed a set time after it is shown.
/// </summary>
public class LifeTimeFromEnabled : MonoBehaviour
{
    public void ActivatePart(float lifetime)
    {
        Destroy(gameObject, lifetime);
    }
}
