/*
 * Tracks one boss turret's health and lowers it for rocket bullets and explosion spheres. Each new
 * value goes to the canvas bar picked by Name. When the health falls below 1, it destroys the
 * matching railgun and tells the boss manager.
 */
using UnityEngine;

using UnityEngine.UI;

public class TurretScript : MonoBehaviour
{
    public string Name;
    public RailgunAI Railgun;

    private float _health = 100f;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Rpg_Bullet")
        {
            // From 100, twenty-five rocket hits reach exactly 0, while explosion hits of 15.1
            // leave 9.4 after six and drop below 1 on the seventh.
            _health = _health - 4f;

            if (Name == "Turret_1")
            {
                CanvasManager.Instance.Update_Turret_1_Health(_health);
            }

            if (Name == "Turret_2")
            {
                CanvasManager.Instance.Update_Turret_2_Health(_health);
                this.gameObject.SetActive(true);
            }
        }

        // Only an exact "ExploSphere" name counts here, unlike the prefix match in Enemy.
        if (other.gameObject.name == "ExploSphere")
        {
            _health = _health - 15.1f;

            if (Name == "Turret_1")
            {
                CanvasManager.Instance.Update_Turret_1_Health(_health);
            }

            if (Name == "Turret_2")
            {
                CanvasManager.Instance.Update_Turret_2_Health(_health);
            }
        }

        if (_health < 1f)
        {
            if (Name == "Turret_1")
            {
                Railgun.DestroyLeftRailGun();
                BossManagerScript.Instance.Railgun1Destroyed();
            }

            if (Name == "Turret_2")
            {
                Railgun.DestroyRightRailGun();
                BossManagerScript.Instance.Railgun2Destroyed();
            }
        }
    }
}
