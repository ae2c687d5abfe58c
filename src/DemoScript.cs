/*
 * Keeps enemy objects in a list without duplicates; adding one already listed, or removing one not
 * listed, leaves the list unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The enemies that get off-screen indicators.
/// </summary>
public class DemoScript : MonoBehaviour
{
    public List<GameObject> targets = new List<GameObject>();

    public void AddTargetEnemy(GameObject enemy)
    {
        if (!targets.Contains(enemy))
        {
            targets.Add(enemy);
        }
    }

    public void RemoveTargetEnemy(GameObject enemy)
    {
        targets.Remove(enemy);
    }
}
