/*
 * Holds the weapon objects in order; other scripts index into this array.
 */
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{
    public GameObject[] weaponOrder;
}
