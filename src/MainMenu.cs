using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public PlayerWeapons playerWeapons;

    /// <summary>
    /// Shows every weapon so that each one loads.
    /// </summary>
    public void LoadAllWeapon()
    {
        foreach (GameObject weapon in playerWeapons.weaponOrder)
        {
            weapon.SetActive(true);
        }
    }
}
