using UnityEngine;

// Holds the vehicle prefabs, one left and one right per vehicleType value, set in the scene.
public class VanDammeNodeController : MonoBehaviour {

	public GameObject[] leftVehiclePrefabs;
	public GameObject[] rightVehiclePrefabs;

	public GameObject GetVehiclePrefab(vehicleType type, bool left)
	{
		return left ? leftVehiclePrefabs[(int)type] : rightVehiclePrefabs[(int)type];
	}
}
