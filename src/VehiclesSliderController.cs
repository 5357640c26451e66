/*
 * Builds the vehicle shop slider. Init creates one entry for each available vehicle product: a
 * node with a rotating child that holds a VehicleShopController, plus an info canvas. It lays the
 * entries out along x and points the slider camera at a render texture. When the slider's change
 * event fires with updateInfo set, the chosen vehicle is written to the player's save data.
 * UnloadRenderScene destroys the entries again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class VehiclesSliderController : SliderController {

    private int screenShotWidth = 300;
    private int screenShotHeight = 200;

    public RenderTexture renderTexture;
    List<TrackController> vehiclesSkinsList;

    public AnimationClip vehicleIdleClip;

    RenderTexture screenShotTexture;

	public GameObject sliderNode;

    int prevIndex = -1;

	public void Init()
	{
		// init products
        ItemsShop itemsShop = SaveManager.Instance.VehicleItemsShop;
		itemTypesPInfos = itemsShop.getEnumDict<vehicleType>();

        vehiclesSkinsList = new List<TrackController>();
        // Each loop index is later cast back to vehicleType, so this relies on the enum values
        // running 0 up to count minus 1.
        for (int nVeh = 0; nVeh < Enum.GetValues(typeof(vehicleType)).Length; nVeh++)
        {
            vehiclesSkinsList.Add(GameController.Instance.vandDammeNode.GetVehiclePrefab((vehicleType)nVeh, true).GetComponent<TrackController>());
        }

		// Index advances for every vehicle, built or skipped, so it stays the vehicle's enum value.
		int index = -1;
		itemNodes = new List<SliderItemController>();
		foreach (var type in vehiclesSkinsList)
		{
			index++;
			GMProductInfo pInfo = null;
			// Products are keyed one above the enum value, so vehicle 0 uses product key 1;
			// missing, null or locked products get no entry.
			if (itemTypesPInfos.ContainsKey(index + 1)) {
				pInfo = itemTypesPInfos[index + 1];
			} else {
				continue;
			}

			if (pInfo == null)
			{
				continue;
			}

			if (pInfo.locked) {
				continue;
			}

			GameObject itemNodeGo = new GameObject();
			itemNodeGo.transform.SetParent(this.transform);
			itemNodeGo.AddComponent<Animation>();
			// This local sliderNode hides the sliderNode field for the rest of the loop.
			SliderItemController sliderNode = itemNodeGo.AddComponent<SliderItemController>();

			// add rotaton to item
			GameObject rotateNode = new GameObject();
            rotateNode.transform.SetParent(itemNodeGo.transform);
			rotateNode.transform.localPosition = Vector3.zero;
			rotateNode.AddComponent<Animation>();
			rotateNode.GetComponent<Animation>().AddClip(rotateClip, rotateClip.name);

            rotateNode.transform.localPosition = new Vector3(0f, 0f, 0f);
            // Turned 45 degrees about y so the model starts at an angle.
            rotateNode.transform.localEulerAngles = new Vector3(0f, 45f, 0f);

		    // add vehicle model
		    GameObject vehicleGo = new GameObject();
            VehicleShopController vehicleSliderItemController = vehicleGo.AddComponent<VehicleShopController>();

            vehicleGo.transform.SetParent(rotateNode.transform);
            vehicleGo.transform.localPosition = new Vector3(0f, -1.25f, 0.85f);
            vehicleGo.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            vehicleGo.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		    vehicleGo.AddComponent(typeof(Animation));

		    // VehicleType and vanDammeNodeController are set before SetVehicleModel, which reads
		    // both to fetch the prefabs.
		    vehicleSliderItemController.Init(idleClips, idleFreezeClip, pInfo);
		    vehicleSliderItemController.VehicleType = (vehicleType)index;
		    vehicleGo.name = Enum.GetName(typeof(vehicleType), index);
            itemNodeGo.name = vehicleGo.name + "Node";
		    rotateNode.name = vehicleGo.name + "RotateNode";
		    vehicleSliderItemController.vanDammeNodeController = GameController.Instance.vandDammeNode;
		    vehicleSliderItemController.SetVehicleModel();
            vehicleSliderItemController.Idle();

			Canvas infoCanvas = Instantiate(canvasPrefab.gameObject).GetComponent<Canvas>();
			infoCanvas.gameObject.transform.SetParent(itemNodeGo.transform);
			
			// Receives the rotate node, so the entry's rotation animation plays on that node.
			sliderNode.Init(rotateNode, vehicleSliderItemController, scaleInClip, scaleOutClip, rotateClip, pInfo, infoCanvas);
			
			itemNodes.Add(sliderNode);
            rotateNode.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		
		onSliderChanged += SliderItemChanged;

        // The slider camera draws into the render texture with an orthographic size of 2.5, which
        // becomes 3.25 on iPad.
        sliderCamera.targetTexture = renderTexture;
        sliderCamera.orthographicSize = 2.5f;

        if (GameController.Instance.checkIfIpad())
        {
            sliderCamera.orthographicSize *= 1.3f;
        }

        // calculate slider pos
        SortItemNodes();
        SetItemsLayer();

        // SortItemNodes runs before this layout, so the x positions follow the sorted order.
        float lastPos = 0f;
        beginItemPos = lastPos;
        foreach (SliderItemController itemNode in itemNodes)
        {
            itemNode.Transform.localPosition = new Vector3(lastPos, 3f, 0f);
            itemNode.startRotateGOLocalPos = itemNode.Transform.localPosition;
            // Example: three entries with itemsDist 4 sit at x 0, -4 and -8; lastPos ends at -12,
            // so endItemPos is -8, the last entry's position.
            lastPos -= itemsDist;
        }
        endItemPos = lastPos + itemsDist;
	}
		
	public void SliderItemChanged(GMProductInfo pInfo, GMProductInfo dependedItemInfo, bool updateInfo)
	{
		if (!updateInfo)
		{
			return;
		}

		if (pInfo == null)
		{
			return;
		}

        // localIDIndex minus one turns the product key back into the enum value, matching the
        // index + 1 lookup in Init.
        prevIndex = pInfo.localIDIndex - 1;

        SaveManager.playersDataSave.shopVehicle = (vehicleType)(pInfo.localIDIndex - 1);
	}
	
	public void SetCanvasNew()
    {
        foreach (var childNode in itemNodes)
        {
            // Disabled entries always hide their canvas, while enabled ones show it only while not
            // in use.
            if (!childNode.itemInfo.enabled)
            {
                childNode.itemCanvas.gameObject.SetActive(false);
            } else
            {
				childNode.itemCanvas.gameObject.SetActive( !childNode.itemInfo.isUsed );
            }
        }
    }

    public void UnloadRenderScene()
    {
        Unload();

        vehiclesSkinsList.Clear();
        // Entries are destroyed immediately, from the end of the list, so none remain in the scene
        // once the list is empty.
        while (itemNodes.Count > 0)
        {
            SliderItemController itemNode = itemNodes[itemNodes.Count - 1];
            DestroyImmediate(itemNode.gameObject);
            itemNodes.RemoveAt(itemNodes.Count - 1);
        }
        itemNodes.Clear();
    }
}
