/*
 * Checks the shop carousel, the heroes stage and the lottery screen by sending player commands
 * through World and reading positions, animations and the reloaded save. OpenShop and OpenLottery
 * each start a fresh world from a save, press one opening button, then play the splash screen's
 * two events by hand. Only after that can the tests look the screens up. Drag feeds the carousel
 * one pointer move per 1/30 s frame. Owned counts enabled products across the hero and vehicle
 * shops, so a lottery win shows up as that count rising by one.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 20-22: the vehicles carousel, the heroes stage and the lottery, opened as the game does.
public class ShopTests
{
	const string Shop = "Canvas/ItemsShop(Clone)", Touch = Shop + "/VehiclesPanel/SliderTouch", Tickets = "Canvas/TicketsPanel(Clone)";
	// Three carousel items (the last vehicle locked), the second one owned.
	const string Three = "{'VehicleItemsShop':[{'localIDIndex':2,'enabled':true},{'localIDIndex':4,'locked':true}]}";

	/// <summary>
	/// Looked up again on every read, so reading it after the shop is closed throws, as
	/// Commands.Find does at the end of the first test.
	/// </summary>
	static VehiclesSliderController Slider => World.Get<VehiclesSliderController>(Shop + "/VehiclesSlider");
	/// <summary>
	/// Asks for the position after a move of 0, which the tests read as the carousel's current
	/// offset (0 on the first item, -2 per item after it).
	/// </summary>
	static float Pos => Slider.getNewPosX(0f);
	/// <summary>
	/// The node the carousel treats as closest to the centre, compared by GameObject name.
	/// </summary>
	static string Centre => Slider.prevClothestGO.name;

	/// <summary>
	/// before runs after World.Start has loaded the save but before the button press, so it can
	/// change product data before the shop is built from it.
	/// </summary>
	static void OpenShop(string save, string button = "ShopVehiclesButtonPressed", Action before = null)
	{
		World.Start(save);
		before?.Invoke();
		World.Do("call Canvas/BottomPanel CGBottomPanel." + button);
		Splash();
	}

	// The splash clip's two events, by hand.
	static void Splash()
	{
		// Gives 0.2 s of engine time before, between and after the two events, so each one lands
		// on a running scene.
		Engine.Run(0.2f);
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		Engine.Run(0.2f);
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashFinished");
		Engine.Run(0.2f);
	}

	// The pointer moves by each value (pixels) a frame over the touch area, then lets go.
	static void Drag(params float[] moves)
	{
		// Every drag starts from the same point. Only horizontal moves are added, and each one is
		// followed by exactly one frame step.
		Engine.Pointer = new Vector3(500, 300, 0);
		World.Do("mouse down " + Touch);
		foreach (float m in moves)
		{
			Engine.Pointer += new Vector3(m, 0, 0);
			Engine.Step(1 / 30f);
		}
		// The release comes straight after the last move frame with no extra step, so a test
		// reading Pos right after Drag sees the position at release.
		World.Do("mouse up " + Touch);
	}

	/// <summary>
	/// open is a ProposalPanel method plus an optional argument. The default passes LoteryPlay to
	/// SetActionByMode, and the free-ticket test uses multyPlyerButtonPressed instead.
	/// </summary>
	static CGLuckyTicket OpenLottery(string save, string open = "SetActionByMode LoteryPlay")
	{
		World.Start(save);
		World.Do("call Canvas/ProposalPanel CGProposalPanel." + open);
		Splash();
		return World.Get<CGLuckyTicket>(Tickets);
	}

	static int Owned() => SaveManager.Instance.HeroItemsShop.products.Concat(SaveManager.Instance.VehicleItemsShop.products).Count(p => p.enabled);
	/// <summary>
	/// A slot counts as open, and can be pressed, while its collider is enabled.
	/// </summary>
	static bool Open(CGLuckyTicketSlot s) => s.GetComponent<Collider>().enabled;

	[Fact]
	public void VehiclesShopDragCoastsSnapsAndKeepsTheCentreVehicle()
	{
		OpenShop("{'VehicleItemsShop':[{'localIDIndex':2,'enabled':true},{'localIDIndex':3,'enabled':true},{'localIDIndex':4,'locked':true}]}");
		Assert.Equal("TruckNode", Centre);
		// Two frames of 15 px reach -1.5 on release, so each 15 px frame moves -0.75. The next
		// coasting frame moves another -0.75, to -2.25.
		Drag(15, 15);
		Assert.Equal(-1.5f, Pos, 3);
		Engine.Step(1 / 30f);
		Assert.Equal(-2.25f, Pos, 3);
		Engine.Run(3f);
		// The glide ends snapped on -4, the third item, and that item becomes the centre and
		// starts its rotate animation.
		Assert.Equal(-4f, Pos, 3);
		Assert.Equal("TankerNode", Centre);
		Assert.True(Slider.prevClothestGO.RotateGO.GetComponent<Animation>().isPlaying);
		World.Do("call " + Shop + " CanvasItemsShop.BackButtonPressed");
		Splash();
		Assert.Throws<ArgumentException>(() => Commands.Find(Shop));
		Assert.Equal(gameState.prestartGame, GameController.Instance.getCurrentGameState());
		// Reloading the save from disk shows the centred vehicle was stored as the shop vehicle
		// when the shop closed.
		SaveManager.Load();
		Assert.Equal(vehicleType.Tanker, SaveManager.playersDataSave.shopVehicle);
	}

	[Fact]
	public void HeroesStageIdlesAndShowsTheNextHeroAndVehicle()
	{
		OpenShop(null, "ShopHeroesButtonPressed");
		var stage = World.Get<StageVehicleController>(Shop + "/Stage");
		Animation idle = stage.vanDamm.GetComponent<Animation>();
		Assert.True(Commands.Find(Shop + "/HeroesPanel").activeSelf && idle.IsPlaying("idle1"));
		World.Do("call " + Shop + "/Stage StageVehicleController.NextHero");
		World.Do("call " + Shop + "/Stage StageVehicleController.NextVehicle");
		// Changing hero and vehicle restarts the idle clip from time 0.
		Assert.Equal(0f, idle["idle1"].time);
		Assert.Equal(new[] { false, true, false, false }, stage.vanDamm.heroes.Select(h => h.activeSelf));
		Assert.Equal(new[] { false, true, false, false }, stage.vanDamm.vehicles.Select(v => v.activeSelf));
		// The hero is at index 1, and three more steps reach 4, which wraps back to index 0 of the
		// four heroes.
		for (int i = 0; i < 3; i++) World.Do("call " + Shop + "/Stage StageVehicleController.NextHero");
		Assert.True(stage.vanDamm.heroes[0].activeSelf);
		World.Do("call " + Shop + "/Stage StageVehicleController.Hide");
		Assert.False(stage.gameObject.activeSelf);
	}

	[Fact]
	public void FreeTicketFromTheOfferOpensSlotsAndWinsASavedPrize()
	{
		CGLuckyTicket lt = OpenLottery("{'PlayersData':{'CoinsCount':150,'gamesPlayed':20}}", "multyPlyerButtonPressed");
		// A save with gamesPlayed but no FreeGiftTaken opens in the play state, which means the
		// ticket is free.
		Assert.True(lt.actionButton.playStatePanel.gameObject.activeSelf);
		Assert.All(lt.heroes, h => Assert.True(h.GetComponent<Animation>().IsPlaying("idle1")));
		World.Do("call " + Tickets + "/Hero1 LuckyTicketHero.idleAnimFinished");
		Animation next = lt.heroes[0].GetComponent<Animation>();
		// Either idle clip passes, because the next idle can be either one.
		Assert.True(next.IsPlaying("idle3") || next.IsPlaying("idle4"));
		Assert.DoesNotContain(lt.slots, Open);
		World.Do("call " + Tickets + " CGLuckyTicket.ActionButtonPressed");
		Assert.All(lt.slots, s => Assert.True(Open(s)));
		int owned = Owned();
		// Pressing Slot2 must win exactly one product, and it plays the curtain on slot index 1.
		World.Do("mouse down " + Tickets + "/Slot2");
		Assert.Equal(owned + 1, Owned());
		Assert.True(lt.slots[1].HideCurtainAnimation.IsPlaying("SlotClose"));
		Assert.Equal(new[] { false, true, false }, lt.heroes.Select(h => h.GetComponent<Animation>().IsPlaying("ShowSelected")));
		Assert.Equal(new[] { true, false, true }, lt.heroes.Select(h => h.GetComponent<Animation>().IsPlaying("ShowNotSelected")));
		// A second press: the slots are closed, and a press that still comes wins nothing.
		Assert.StartsWith("error:", Commands.Run("mouse down " + Tickets + "/Slot3"));
		// Sends the press straight to the component, past the closed collider, to show that a late
		// press still adds nothing.
		Engine.Send(lt.slots[2], "OnMouseDown");
		Assert.Equal(owned + 1, Owned());
		Engine.Run(lt.backDelay + 0.1f);
		World.Do("call Canvas/SplashScreen CGSplashScreen.SplashLoad");
		Engine.Step(1 / 30f);
		Assert.Throws<ArgumentException>(() => Commands.Find(Tickets));
		SaveManager.Load();
		// A free ticket spends no coins (still 150), and the prize stays owned after the reload.
		Assert.True(SaveManager.playersDataSave.FreeGiftTaken);
		Assert.Equal(150, SaveManager.playersDataSave.CoinsCount);
		Assert.Equal(owned + 1, Owned());
	}

	[Fact]
	public void CarouselBuildsOnlyUnlockedProductsColouredAndBadgedByState()
	{
		OpenShop("{'VehicleItemsShop':[{'localIDIndex':2,'locked':true}]}", before: () =>
			SaveManager.Instance.VehicleItemsShop.getPInfo(2).unlockPInfo = SaveManager.Instance.VehicleItemsShop.getPInfo(0));
		Assert.Equal(new[] { "TruckNode", "TankerNode", "TractorNode" }, Slider.itemNodes.Select(n => n.name));
		Assert.Equal(new[] { Color.white, Color.black, Color.gray }, Slider.itemNodes.Select(n => n.GetComponentInChildren<SetVertexColor>().DeffaultColor));
		Assert.Equal(new[] { true, false, false }, Slider.itemNodes.Select(n => n.itemCanvas.gameObject.activeSelf));
		// The carousel items carry no colliders or rigidbodies.
		Assert.Empty(Slider.GetComponentsInChildren<Collider>().Concat<Component>(Slider.GetComponentsInChildren<Rigidbody>()));
	}

	// Range 0 .. -4: a step past the start (+5) and one past the end (-5) are both dropped, not clamped.
	[Fact]
	public void CarouselStepPastEitherEndIsDropped()
	{
		OpenShop(Three);
		// 30 px gives -1.5. -100 px would be +5 and move to 3.5, past 0, and +100 px would be -5
		// and move to -6.5, past -4. Both of these moves are dropped whole.
		Drag(30, -100, 100);
		Assert.Equal(-1.5f, Pos, 3);
	}

	// A flick of 10 a frame is dropped while held but coasts at 5 once let go, then snaps onto the last item ahead.
	[Fact]
	public void FlickSpeedIsCappedThenHandsOverToSnapping()
	{
		OpenShop(null);
		// 200 px in one frame would be -10. Held, that move is dropped, and on release it coasts
		// at the cap of -5 a frame.
		Drag(200);
		Assert.Equal(0f, Pos);
		Engine.Step(1 / 30f);
		Assert.Equal(-5f, Pos, 3);
		Engine.Run(4f);
		Assert.Equal(-6f, Pos, 3);
		Assert.Equal("TractorNode", Centre);
	}

	// Let go slowly just past the first item: it eases a tenth a frame toward the next item in the drag's direction
	// while the inertia runs out, then settles back on the closest; held still before letting go, it settles at once.
	[Theory]
	[InlineData(0, -0.74f, 0f, vehicleType.Truck)]
	[InlineData(4, -0.54f, 0f, vehicleType.Truck)]
	public void SlowReleaseEasesAheadThenSettlesOnTheClosest(int stillFrames, float next, float end, vehicleType kept)
	{
		OpenShop(Three);
		// new float[stillFrames] adds that many zero moves, which are frames held without moving
		// before the release.
		Drag(new float[] { 6, 6 }.Concat(new float[stillFrames]).ToArray());
		Engine.Step(1 / 30f);
		// 12 px puts the carousel at -0.6. Released while moving, it goes a tenth of the way to
		// -2: -0.6 + (-1.4 / 10) = -0.74. After still frames it goes a tenth of the way to 0: -0.6
		// + 0.06 = -0.54.
		Assert.Equal(next, Pos, 3);
		Engine.Run(3f);
		Assert.Equal(end, Pos, 3);
		Assert.Equal(kept, SaveManager.playersDataSave.shopVehicle);
	}

	[Theory]
	[InlineData(50, 75, "-25%", 50)]
	[InlineData(150, 100, "", 50)]
	public void BoughtTicketShowsTheDiscountAndNeedsEnoughCoins(int coins, int price, string discount, int left)
	{
		CGLuckyTicket lt = OpenLottery("{'PlayersData':{'CoinsCount':" + coins + ",'FreeGiftTaken':true},'FuseData':{'LotteryTicketPrice':" + price + "}}");
		LTActionButton b = lt.actionButton;
		Assert.True(b.buyStatePanel.gameObject.activeSelf && !b.playStatePanel.gameObject.activeSelf);
		Assert.Equal(discount, b.discountText.text);
		Assert.Equal(discount != "", b.discountTransform.gameObject.activeSelf);
		World.Do("call " + Tickets + " CGLuckyTicket.ActionButtonPressed");
		// With 50 coins and a price of 75, nothing is bought and 50 is left. With 150 coins and a
		// price of 100, 50 is left after paying.
		Assert.Equal(left, SaveManager.playersDataSave.CoinsCount);
		Assert.Equal(left.ToString(), World.Get<CGTopPanel>("Canvas/TopPanel").coinsText.text);
		// The slots open and the action button hides exactly when coins were spent.
		Assert.Equal(coins != left, lt.slots.All(Open) && !b.gameObject.activeSelf);
	}

	// Everything owned but one product: it is won only if CGProposalPanel.isEnoghItems counts it too.
	[Theory]
	[InlineData("free", true)]
	[InlineData("locked", false)]
	[InlineData("category", false)]
	[InlineData("excluded", false)]
	public void PrizeIsDrawnOnlyFromProductsTheOfferCounts(string state, bool won)
	{
		OpenLottery("{'PlayersData':{'CoinsCount':150}}");
		var vehicles = SaveManager.Instance.VehicleItemsShop.products;
		foreach (GMProductInfo p in SaveManager.Instance.HeroItemsShop.products.Concat(vehicles)) p.enabled = true;
		GMProductInfo last = vehicles[3];
		// In the excluded case vehicles[3] stays owned, and the new product 22 becomes the only
		// unowned one.
		if (state == "excluded") vehicles.Add(last = new GMProductInfo { localIDIndex = 22 });
		last.enabled = false;
		last.locked = state == "locked";
		last.category = state == "category" ? 10 : 0;
		Assert.Equal(won, World.Get<CGProposalPanel>("Canvas/ProposalPanel").isEnoghItems());
		World.Do("call " + Tickets + " CGLuckyTicket.ActionButtonPressed");
		World.Do("mouse down " + Tickets + "/Slot1");
		// Because every other product is already owned, the draw can only enable last.
		Assert.Equal(won, last.enabled);
	}
}
