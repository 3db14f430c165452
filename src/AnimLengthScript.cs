using UnityEngine;

public class AnimLengthScript : MonoBehaviour {

	// How long the animation of this object runs, in seconds.
	public float AnimLength;
}
