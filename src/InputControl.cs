using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The player's controls: equips one weapon of PlayerWeapons at a time and walks the player.
/// </summary>
public class InputControl : MonoBehaviour
{
    public PlayerWeapons playerWeapons;
    public GunSelectionScript ref_GunSelectionScript;
    int equipped;

    public void SetInitailReferences()
    {
        if (playerWeapons == null)
        {
            playerWeapons = FindObjectOfType<PlayerWeapons>();
        }
        if (ref_GunSelectionScript == null)
        {
            ref_GunSelectionScript = FindObjectOfType<GunSelectionScript>();
        }
    }

    public string GetGunName()
    {
        return ref_GunSelectionScript.SelectedGunName;
    }

    public void ChangeWeapon(int index)
    {
        playerWeapons.weaponOrder[equipped].SetActive(false);
        playerWeapons.weaponOrder[index].SetActive(true);
        equipped = index;
    }

    public void RemoveAllWeapons()
    {
        for (int i = 0; i < playerWeapons.weaponOrder.Length; i++)
        {
            playerWeapons.weaponOrder[i].SetActive(i == equipped);
        }
    }

    /// <summary>
    /// The name of the weapon after the equipped one; the last wraps to the first.
    /// </summary>
    public string GetNextGunNumber()
    {
        return playerWeapons.weaponOrder[(equipped + 1) % playerWeapons.weaponOrder.Length].name;
    }

    public void SetPlayerDest(Transform point)
    {
        FPSPlayer.Instance.GetComponent<NavMeshAgent>().SetDestination(point.position);
    }
}
