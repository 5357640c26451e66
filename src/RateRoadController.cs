/*
 * Holds the Animator that CGRatePanel reads after instantiating the rate scene.
 */
using UnityEngine;

public class RateRoadController : MonoBehaviour {
	
	public Animator vanDammAnimator;
	
}
