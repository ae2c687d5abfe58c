/*
 * Empty component; the GamePlay builder adds one to the player.
 */
using UnityEngine;

public class VisibleBody : MonoBehaviour
{
}
