/*
 * Shop display for one vehicle type. SetVehicleModel builds the left and right vehicle models as
 * children and records the vertex colours and pig controllers that the base class uses. It then
 * strips the physics components from both models. Idle plays the idle clip. VehicleType and
 * vanDammeNodeController must be set before SetVehicleModel runs.
 */
using UnityEngine;

public class VehicleShopController : GameObjectShopController {
	
	public AnimationClip vehicleIdleClip;
	public vehicleType VehicleType;

    TrackController leftVehicle;
    TrackController rightVehicle;

    public void SetVehicleModel()
    {
        GameObject leftVehiclePrefab = vanDammeNodeController.GetVehiclePrefab(VehicleType, true);
        GameObject rightVehiclePrefab = vanDammeNodeController.GetVehiclePrefab(VehicleType, false);
        leftVehicle = GameObject.Instantiate(leftVehiclePrefab).GetComponent<TrackController>();
        rightVehicle = GameObject.Instantiate(rightVehiclePrefab).GetComponent<TrackController>();
        leftVehicle.transform.SetParent(transform);
        rightVehicle.transform.SetParent(transform);

        // SetParent keeps the world position, so each prefab's local offset is applied again
        // relative to this object; copying the name removes the "(Clone)" suffix that Instantiate
        // adds.
        leftVehicle.transform.localPosition = leftVehiclePrefab.transform.localPosition;
        rightVehicle.transform.localPosition = rightVehiclePrefab.transform.localPosition;
        leftVehicle.name = leftVehiclePrefab.name;
        rightVehicle.name = rightVehiclePrefab.name;

        // These are collected only after both models are children, so the models' colour setters
        // are included.
        vertexColorSetters = GetComponentsInChildren<SetVertexColor>();
        startVertexColors = new Color[vertexColorSetters.Length];
        for (int i = 0; i < vertexColorSetters.Length; i++)
        {
            startVertexColors[i] = vertexColorSetters[i].DeffaultColor;
        }

        pigsControllers = GetComponentsInChildren<PigsController>();
        // GetComponents reads only each model's root object, so colliders and rigidbodies on child
        // objects stay; Destroy removes the components at the end of the frame.
        BoxCollider[] leftVehicleColliders = leftVehicle.GetComponents<BoxCollider>();
        BoxCollider[] rightVehicleColliders = rightVehicle.GetComponents<BoxCollider>();
        for (int i = 0; i < leftVehicleColliders.Length; i++)
        {
            GameObject.Destroy(leftVehicleColliders[i]);
        }
        for (int i = 0; i < rightVehicleColliders.Length; i++)
        {
            GameObject.Destroy(rightVehicleColliders[i]);
        }
        Rigidbody[] leftVehicleRigidbodys = leftVehicle.GetComponents<Rigidbody>();
        Rigidbody[] rightVehicleRigidbodys = rightVehicle.GetComponents<Rigidbody>();
        for (int i = 0; i < leftVehicleRigidbodys.Length; i++)
        {
            GameObject.Destroy(leftVehicleRigidbodys[i]);
        }
        for (int i = 0; i < rightVehicleRigidbodys.Length; i++)
        {
            GameObject.Destroy(rightVehicleRigidbodys[i]);
        }
    }

    public void Idle()
    {
		// Requires an Animation component that holds a clip named vanDammIdle.
		gameObject.GetComponent<Animation>().Play("vanDammIdle");
    }
}
