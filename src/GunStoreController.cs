/*
 * Looks up a gun by exact name in the Guns array and returns one stat from it. A name not in the
 * array, null included, yields a new Gun, so every getter returns 0; with duplicate names the
 * first entry wins.
 */
using UnityEngine;

/// <summary>
/// Price and stats of each gun, set in the scene; an unknown name gives 0.
/// </summary>
public class GunStoreController : Singleton<GunStoreController>
{
    [System.Serializable]
    public class Gun
    {
        public string Name;
        public int Price;
        public float FireRate, Damage, Capacity, Range;
    }

    public Gun[] Guns;

    Gun Find(string name)
    {
        return System.Array.Find(Guns, gun => gun.Name == name) ?? new Gun();
    }

    public int GetGunPrice(string name)
    {
        return Find(name).Price;
    }

    public float GetGunFireRate(string name)
    {
        return Find(name).FireRate;
    }

    public float GetGunDamage(string name)
    {
        return Find(name).Damage;
    }

    public float GetGunCapcity(string name)
    {
        return Find(name).Capacity;
    }

    public float GetGunRange(string name)
    {
        return Find(name).Range;
    }
}
