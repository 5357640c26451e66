using UnityEngine;

// The hero on the heroes shop stage: one hero model and one vehicle model shown at a time, the
// rest hidden; the idle plays on this object's Animation.
[RequireComponent(typeof(Animation))]
public class VanDammShopController : MonoBehaviour {

	public GameObject[] heroes;
	public GameObject[] vehicles;

	int heroIndex;
	int vehicleIndex;

	public void IdleMoves()
	{
		Animation anim = GetComponent<Animation>();
		anim.Rewind("idle1");
		anim.Play("idle1");
	}

	public void SetNextHero()
	{
		heroes[heroIndex].SetActive(false);
		heroIndex = (heroIndex + 1) % heroes.Length;
		heroes[heroIndex].SetActive(true);
		IdleMoves();
	}

	public void SetNextVehicle()
	{
		vehicles[vehicleIndex].SetActive(false);
		vehicleIndex = (vehicleIndex + 1) % vehicles.Length;
		vehicles[vehicleIndex].SetActive(true);
	}
}
