using UnityEngine;

/// <summary>
/// Marks a loading screen; the menu ignores the back key while one exists.
/// </summary>
public class Loading : MonoBehaviour
{
}
