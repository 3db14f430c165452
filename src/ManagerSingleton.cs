/*
 * Holds the last awoken instance in a static field, beside a public flag.
 */
using UnityEngine;

public class ManagerSingleton : MonoBehaviour {

	public static ManagerSingleton Instance;
	public bool IsBackFromGame;

	void Awake () {
		Instance = this;
	}
}
