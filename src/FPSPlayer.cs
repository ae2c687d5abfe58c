using UnityEngine;

/// <summary>
/// The player. emp is the point the level placed the player at.
/// </summary>
public class FPSPlayer : Singleton<FPSPlayer>
{
    public GameObject emp;
    public float hitPoints;
}
