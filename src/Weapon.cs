/*
 * Plain data for one weapon slot: a fixed name and capacity, plus changeable availability, ammo
 * and shooting flag. ToString formats one log line ending in a newline.
 */
using UnityEngine;

public class Weapon
{
    public Weapon(string name, int maxAmmo, bool isAvailable)
    {
        Name = name;
        MaxAmmo = maxAmmo;
        IsAvailable = isAvailable;
    }
    
    public string Name { get;  }
    public bool IsAvailable { get; set; }
    public bool IsShooting { get; set;  }
    
    public int Ammo { get; set;  }
    public int MaxAmmo { get; }

    public override string ToString()
    {
        return string.Format("{0}: {1} - IsAvailable:{2} \n", Name, Ammo, IsAvailable);
    }
} 
