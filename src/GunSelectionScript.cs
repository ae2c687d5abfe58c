using UnityEngine;

/// <summary>
/// The gun chosen at a level's start. Choosing one raises GunSelectionClicked, which starts the level.
/// </summary>
public class GunSelectionScript : MonoBehaviour
{
    public event System.Action GunSelectionClicked;
    public string SelectedGunName = string.Empty;

    public void SelectGun(string gunName)
    {
        SelectedGunName = gunName;
        if (GunSelectionClicked != null)
        {
            GunSelectionClicked();
        }
    }
}
