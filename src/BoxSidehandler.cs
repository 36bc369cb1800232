/*
 * Relays plank breaks from one crate side to its BoxHandler and lets the handler break every plank
 * of the side at once. Each direct child is expected to carry a WoodHandler. The parent tells the
 * sides apart by the side's own GameObject name.
 */
using UnityEngine;

public class BoxSidehandler : MonoBehaviour
{
    public BoxHandler BoxParent;

    void Start()
    {
        SubscribeEvents();
    }

    void SubscribeEvents()
    {
        foreach (Transform wood in transform)
        {
            wood.gameObject.GetComponent<WoodHandler>().onWoodDestroyEvent += onWoodDestroyEvent;
        }
    }

    void UnSubscribeEvents()
    {
        foreach (Transform wood in transform)
        {
            wood.gameObject.GetComponent<WoodHandler>().onWoodDestroyEvent -= onWoodDestroyEvent;
        }
    }

    private void onWoodDestroyEvent(GameObject obj)
    {
        // Dropping the subscription first makes each plank report at most once.
        obj.GetComponent<WoodHandler>().onWoodDestroyEvent -= onWoodDestroyEvent;
        BoxParent.SidePartDestroyed(gameObject);
    }

    public void DestroyAllParts()
    {
        // Unsubscribing first keeps the parameterless DestroyWood, which raises the plank event,
        // from calling back into the crate.
        UnSubscribeEvents();
        foreach (Transform wood in transform)
        {
            wood.gameObject.GetComponent<WoodHandler>().DestroyWood();
        }
    }

    public void DestroyAllParts(float lifetime)
    {
        UnSubscribeEvents();
        foreach (Transform wood in transform)
        {
            wood.gameObject.GetComponent<WoodHandler>().DestroyWood(lifetime);
        }
    }
}
