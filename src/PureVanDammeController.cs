using UnityEngine;

// Marks a bare hero model (without the game's controls); holds no logic of its own.
public class PureVanDammeController : MonoBehaviour {

}
