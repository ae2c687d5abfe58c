/*
 * Flags an enemy as alerted; once set, nothing here clears it.
 */
using UnityEngine;

public class TerroristController : MonoBehaviour
{
    public bool isAlerted;

    public void getAlert()
    {
        isAlerted = true;
    }
}
