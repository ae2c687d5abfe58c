/*
 * Holds one GameController reference set in the inspector, with no behaviour of its own.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
    public GameController GameC;
 
}
