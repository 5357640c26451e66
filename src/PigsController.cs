using UnityEngine;

// The pigs riding a vehicle.
[RequireComponent(typeof(Animation))]
public class PigsController : MonoBehaviour {

	// Plays their default clip from the start.
	public void BeginAnimation()
	{
		Animation anim = GetComponent<Animation>();
		anim.Rewind();
		anim.Play();
	}
}
