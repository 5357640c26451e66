/*
 * Shows or hides its GameObject and forwards hero and vehicle switching to the assigned
 * VanDammShopController, starting its idle moves on show.
 */
using UnityEngine;

public class StageVehicleController : MonoBehaviour
{
	public VanDammShopController vanDamm;
	
	public void Show()
	{
		gameObject.SetActive(true);
		vanDamm.IdleMoves();
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void NextHero()
	{
		vanDamm.SetNextHero();
	}
	
	public void NextVehicle()
	{
		vanDamm.SetNextVehicle();
	}
}
