using UnityEngine;

// Marks the root of a vehicle prefab; holds no logic of its own.
public class TrackController : MonoBehaviour {

}
