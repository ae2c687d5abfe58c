/*
 * Declares an empty class whose behaviour comes entirely from the generic Singleton base.
 */
using UnityEngine;

public class GameControllerSingleton : Singleton<GameControllerSingleton> {

}
