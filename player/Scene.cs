using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The game's scene and its Resources prefabs, built in code as the engine loads them: every object made and every
// serialized field set before the first Awake. Art is blank placeholders named after the field that holds them.
public static class Scene
{
	const BindingFlags Inst = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	public static void Build()
	{
		Engine.BeginLoad();
		GameObject gc = Obj("GameController", null, typeof(GameController), typeof(AudioController),
			typeof(AchievmentsManager), typeof(CoinGenerator), typeof(RoadGenerator), typeof(GiphyManager));
		// Fill must come first: it makes the music source that the clip is put on.
		Fill(gc.GetComponent<AudioController>()).musicSource.clip = new AudioClip { name = "music" };
		Fill(gc.GetComponent<CoinGenerator>());
		Camera cam = Add<Camera>("MainCamera", null, typeof(VanDammeCamera));
		cam.backgroundColor = new Color(0.19f, 0.3f, 0.47f);
		ScreenCapture capture = Wire(Add<ScreenCapture>("ScreenCapture", null), "initOnStart", true,
			"targetTexture", new RenderTexture(160, 90, 24), "ScreenShotsBufferCount", 10, "EveryScreenRender", 4);
		Camera shotCam = Add<Camera>("ScreenShotCamera", null, typeof(ScreenShotCamera));
		shotCam.targetTexture = new RenderTexture(256, 256, 24);
		Wire(shotCam.GetComponent<ScreenShotCamera>(), "theCamera", shotCam);
		Animation hero = Add<Animation>("VanDamme", null, typeof(VanDammeController));
		hero.AddClip(Clip("van_dam_anim"), "van_dam_anim");
		TouchController touch = Add<TouchController>("TouchController", null);
		Light light = Add<Light>("Light", null);
		VanDammeNodeController node = VehicleNode();
		GameObject social = Obj("IOSSocialManager", null, typeof(SocialController), typeof(FBSocialController), typeof(TWSocialController));
		Wire(social.GetComponent<SocialController>(), "facebook", social.GetComponent<FBSocialController>(), "twitter", social.GetComponent<TWSocialController>());
		CanvasGame canvas = BuildCanvas(shotCam.GetComponent<ScreenShotCamera>());
		Wire(gc.GetComponent<GameController>(), "canvasGame", canvas, "vanDammeCamera", cam.GetComponent<VanDammeCamera>(),
			"vanDamme", hero.GetComponent<VanDammeController>(), "roadGenerator", gc.GetComponent<RoadGenerator>(),
			"audioController", gc.GetComponent<AudioController>(), "achievmentsManager", gc.GetComponent<AchievmentsManager>(),
			"screenCapture", capture, "giphy", gc.GetComponent<GiphyManager>(), "touchController", touch,
			"vandDammeNode", node, "gameLight", light);
		Prefabs();
		// GameController wakes first: its Awake loads the save, so it is ready before every other Awake.
		Engine.EndLoad(typeof(GameController));
	}

	static CanvasGame BuildCanvas(ScreenShotCamera shot)
	{
		Transform c = Obj("Canvas", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasGame)).transform;
		var logo = Fill(Wire(Add<CGSplashJalnotia>("SplashLogo", c, typeof(Image)), "timeSpriteChange1", 1f, "timeSpriteChange2", 2f));
		// Fill names each child after its field, so image2 is found by that name; if it is absent,
		// Hide throws.
		Hide(logo.transform.Find("image2"));
		var splash = Hide(Fill(Add<CGSplashScreen>("SplashScreen", c, typeof(Animator))));
		var bottom = Fill(Add<CGBottomPanel>("BottomPanel", c, typeof(Animator)));
		bottom.GPServicesToggle.gameObject.AddComponent<Canvas>();
		var info = Fill(Add<CGInfoPanelController>("InfoPanel", c, typeof(Animator)));
		Hide(info.rewardButton);
		var offer = Fill(Add<CGProposalPanel>("ProposalPanel", c, typeof(Animator)));
		foreach (Animator flash in new[] { offer.topFlash, offer.bottomFlash }) flash.gameObject.AddComponent<RawImage>();
		string[] modes = { "Gold", "WatchAds", "Facebook", "Twitter", "Record", "Lottery", "Rate" };
		Color[] colors = { new Color(1, 0.84f, 0), new Color(0.2f, 0.6f, 1), new Color(0.23f, 0.35f, 0.6f), new Color(0.1f, 0.63f, 0.95f),
			new Color(0.9f, 0.2f, 0.2f), new Color(0.6f, 0.2f, 0.8f), new Color(1, 0.5f, 0) };
		// Field names are built from the mode names, e.g. GoldModeColor, and colours pair with
		// modes by index.
		for (int i = 0; i < modes.Length; i++) Set(offer, modes[i] + "ModeColor", colors[i]);
		var top = Fill(Add<CGTopPanel>("TopPanel", c));
		var waiting = Hide(Add<CGWaitingPanel>("WaitingPanel", c));
		var modal = Hide(Fill(Add<ModalController>("ModalWindow", c)));
		Hide(Fill(Add<CGPauseScreen>("PauseScreen", c)));
		RatePanel(c);
		var stripe = Add<CGRateWindow>("RateWindow", c, typeof(Animation));
		// Wire comes before Fill, so the wired Animation is kept: Fill skips fields that are
		// already set.
		Hide(Fill(Wire(stripe, "animation", Clips(stripe.GetComponent<Animation>(), "StripePlay", "RateUsStripe"))));
		var notify = Add<CGDaylyAchievmentNotify>("AchievmentNotify", c, typeof(Animation));
		Hide(Fill(Wire(notify, "theAnimation", Clips(notify.GetComponent<Animation>(), "showAchievmentsNotify", "hideAchievmentsNotify"))));
		var photo = DeathPhoto(c);
		Hide(Fill(Add<CGEveryplayScreen>("EveryplayScreen", c)));
		Add<ApplictaionVersion>("ApplictaionVersion", c, typeof(TextMeshProUGUI));
		GameObject gift = Hide(Obj("GiftPanel", c).transform).gameObject;
		Hide(Fill(Wire(Add<SocialTestController>("SocialTest", c), "screenShotController", shot, "AppLink", SaveManager.gameUrl)));
		Hide(Fill(Add<ShareSocialTest>("ShareSocialTest", c)));
		return Wire(c.GetComponent<CanvasGame>(), "splashScreen", splash, "waitingPanel", waiting, "adsCoinsScreen", offer,
			"giftController", gift, "bottomPanel", bottom, "infoPanelController", info, "topPanel", top, "modalWindow", modal,
			"achievmentNotify", notify, "deathPhoto", photo);
	}

	static void RatePanel(Transform c)
	{
		var rate = Add<CGRatePanel>("RatePanel", c, typeof(Animator));
		Transform stars = Obj("Stars", rate.transform, typeof(Animator)).transform;
		var list = new List<CGStarRate>();
		for (int i = 0; i < 5; i++)
		{
			var star = Add<CGStarRate>("Star" + (i + 1), stars, typeof(BoxCollider));
			var mesh = Add<SetVertexColor>("Mesh", star.transform);
			mesh.GetComponent<MeshFilter>().mesh.vertices = new Vector3[4]; // a placeholder quad, so the star's colour is painted
			// starInd counts from 0, so Star1 has index 0.
			list.Add(Wire(star, "starInd", i, "starColor", mesh));
		}
		var cloud = Add<CGRateCloud>("QuoteCloud", rate.transform, typeof(Animator));
		// Registered under RateScene, and also wired into the panel as its prototype.
		GameObject scene = Obj("RateScene", null, typeof(RateRoadController), typeof(Animator));
		Wire(scene.GetComponent<RateRoadController>(), "vanDammAnimator", Add<Animator>("VanDamm", scene.transform));
		Engine.RegisterPrefab("RateScene", scene);
		Hide(Fill(Wire(rate, "starsGO", stars.gameObject, "stars", list, "quotesAnimator", cloud.GetComponent<Animator>(),
			"quoteText", Add<TextMeshProUGUI>("quoteText", cloud.transform), "sceneGOPrototype", scene)));
	}

	static CGDeathPhoto DeathPhoto(Transform c)
	{
		var photo = Add<CGDeathPhoto>("DeathPhoto", c, typeof(Animator));
		// The card shown after a run shrinks to its corner once the show clip has played.
		foreach (string show in new[] { "ShowDeathPhoto", "ShowDeathPhotoBestScore" }) photo.GetComponent<Animator>().transitions[show] = "HideDeathPhoto";
		Transform card = Obj("deathPhoto", photo.transform).transform;
		var loading = Fill(Add<CGLoadingPanel>("LoadingPanel", photo.transform));
		return Hide(Fill(Wire(photo, "deathPhoto", card, "imageAnimator", Add<ImageAnimator>("Photo", card), "LoadingPanel", loading,
			"stampGO", Obj("stampGO", card, typeof(Image)))));
	}

	static VanDammeNodeController VehicleNode()
	{
		var node = Add<VanDammeNodeController>("VanDammeNode", null);
		var left = new List<GameObject>();
		var right = new List<GameObject>();
		// Two prefabs for each vehicleType value, in enum order: one named with Left at x −1.5 and
		// one named with Right at 1.5.
		foreach (object v in Enum.GetValues(typeof(vehicleType)))
		{
			left.Add(Vehicle(v + "Left", -1.5f));
			right.Add(Vehicle(v + "Right", 1.5f));
		}
		return Wire(node, "leftVehiclePrefabs", left, "rightVehiclePrefabs", right);
	}

	static GameObject Vehicle(string name, float x)
	{
		GameObject go = Obj(name, null, typeof(TrackController), typeof(BoxCollider), typeof(Rigidbody));
		go.transform.localPosition = new Vector3(x, 0, 0);
		Obj("Body", go.transform, typeof(SetVertexColor));
		Pigs(go.transform);
		// Found under Vehicles/ followed by that name.
		Engine.RegisterPrefab("Vehicles/" + name, go);
		return go;
	}

	static void Prefabs()
	{
		var shop = Add<CanvasItemsShop>("ItemsShop", null, typeof(RectTransform));
		var modal = Hide(Fill(Add<ModalController>("ModalPanel", shop.transform)));
		var slider = Add<VehiclesSliderController>("VehiclesSlider", shop.transform);
		var itemCanvas = Add<Canvas>("ItemCanvas", null);
		Add<TextMeshProUGUI>("New", itemCanvas.transform).text = "NEW";
		Engine.RegisterPrefab("ItemsShop/ItemCanvas", itemCanvas.gameObject);
		Hide(Fill(Wire(slider, "canvasPrefab", itemCanvas, "idleClips", new[] { Clip("idle1"), Clip("idle2") })));
		var stage = Add<StageVehicleController>("Stage", shop.transform);
		var stageHero = Add<VanDammShopController>("VanDamm", stage.transform);
		Clips(stageHero.GetComponent<Animation>(), "idle1");
		// One model for each enum value, in enum order, and only the first starts active.
		Wire(stageHero, "heroes", Models<heroType>(stageHero.transform, "Hero"), "vehicles", Models<vehicleType>(stageHero.transform, "Vehicle"));
		Hide(Wire(stage, "vanDamm", stageHero));
		Add<RoadShopController>("Road", shop.transform);
		GameObject vehicles = Obj("VehiclesPanel", shop.transform), heroes = Obj("HeroesPanel", shop.transform);
		Wire(shop, "modalPanel", modal, "vehiclesSlider", slider, "stage", stage, "vehiclesPanel", vehicles, "heroesPanel", heroes);
		// The vehicles screen's touch area drags the carousel.
		Wire(Add<SliderMenuItemsMove>("SliderTouch", vehicles.transform, typeof(BoxCollider)), "sliderController", slider);
		// The back buttons are added after wiring, and both panels start inactive.
		foreach (GameObject panel in new[] { vehicles, heroes })
		{
			Add<Button>("BackButton", panel.transform);
			panel.SetActive(false);
		}
		Engine.RegisterPrefab("ItemsShop", shop.gameObject);

		var settings = Add<CEGSettingsScreen>("SettingsScreen", null, typeof(RectTransform), typeof(Animation));
		Fill(Wire(settings, "PanelAnimation", Clips(settings.GetComponent<Animation>(), "OptionStart")));
		// errorPanel and languageText below exist only because Fill made them.
		settings.errorPanel.SetActive(false);
		settings.RefreshGOList = new List<GameObject> { settings.languageText.gameObject };
		Engine.RegisterPrefab("SettingsScreen", settings.gameObject);

		Engine.RegisterPrefab("CreditsScreen", Fill(Add<CGCreditsScreen>("CreditsScreen", null, typeof(RectTransform))).gameObject);

		var tickets = Add<CGLuckyTicket>("TicketsPanel", null, typeof(RectTransform));
		var slots = new List<CGLuckyTicketSlot>();
		var ticketHeroes = new List<LuckyTicketHero>();
		// Three slots and three heroes, paired by index.
		for (int i = 0; i < 3; i++)
		{
			slots.Add(Fill(Add<CGLuckyTicketSlot>("Slot" + (i + 1), tickets.transform, typeof(BoxCollider))));
			var hero = Fill(Add<LuckyTicketHero>("Hero" + (i + 1), tickets.transform, typeof(Animation)));
			Obj("Model", hero.transform, typeof(PureVanDammeController));
			Pigs(hero.transform);
			ticketHeroes.Add(hero);
		}
		var button = Fill(Add<LTActionButton>("ActionButton", tickets.transform, typeof(Button), typeof(Image)));
		Fill(Wire(tickets, "slots", slots, "heroes", ticketHeroes, "actionButton", button));
		Engine.RegisterPrefab("TicketsPanel", tickets.gameObject);
	}

	// ---- helpers ----

	// One model a value of the enum, the first one shown.
	static List<GameObject> Models<E>(Transform parent, string prefix)
	{
		var list = new List<GameObject>();
		foreach (object v in Enum.GetValues(typeof(E)))
		{
			GameObject go = Obj(prefix + v, parent);
			go.SetActive(list.Count == 0);
			list.Add(go);
		}
		return list;
	}

	static void Pigs(Transform parent)
	{
		Clips(Add<Animation>("Pigs", parent, typeof(PigsController)), "pigsRide");
	}

	static GameObject Obj(string name, Transform parent, params Type[] comps)
	{
		// A child of a RectTransform, or an object asking for one, is created with it in place of
		// a Transform.
		bool ui = parent is RectTransform || comps.Contains(typeof(RectTransform));
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		// Skips types already present, such as the RectTransform given at creation.
		foreach (Type t in comps) if (go.GetComponent(t) == null) go.AddComponent(t);
		// Every Image gets a blank sprite named after its object.
		foreach (Image i in go.GetComponents<Image>()) i.sprite = new Sprite { name = name };
		return go;
	}

	static T Add<T>(string name, Transform parent, params Type[] more) where T : Component =>
		Obj(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();

	static T Hide<T>(T c) where T : Component
	{
		// Returns the component so that calls chain, e.g. Hide(Fill(Wire(...))).
		c.gameObject.SetActive(false);
		return c;
	}

	static AnimationClip Clip(string name) => new AnimationClip { name = name };

	static Animation Clips(Animation a, params string[] names)
	{
		foreach (string n in names)
		{
			AnimationClip clip = Clip(n);
			a.AddClip(clip, n);
			// The first clip is the default one, as an Animation is usually set up in the editor.
			if (a.clip == null) a.clip = clip;
		}
		return a;
	}

	public static void Set(object target, string field, object value)
	{
		// Walks the base classes, since a DeclaredOnly lookup on one type never sees a base
		// class's private fields.
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Inst | BindingFlags.DeclaredOnly);
			if (f == null) continue;
			// A list given for a field of another collection type is copied into a new array or
			// list of the field's element type, e.g. List<GameObject> into GameObject[].
			if (value is IList list && !f.FieldType.IsInstanceOfType(value))
			{
				// A field that is not an array is taken to be generic with one type argument.
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType.GetGenericArguments()[0];
				IList typed = f.FieldType.IsArray ? Array.CreateInstance(e, list.Count) : (IList)Activator.CreateInstance(f.FieldType);
				// Arrays are fixed size, so they are filled by index; lists are filled by Add.
				for (int i = 0; i < list.Count; i++) if (typed.IsFixedSize) typed[i] = list[i]; else typed.Add(list[i]);
				value = typed;
			}
			f.SetValue(target, value);
			return;
		}
		// No field of that name exists on the type or its bases.
		throw new MissingFieldException(target.GetType().Name, field);
	}

	static T Wire<T>(T target, params object[] pairs)
	{
		// Pairs alternate field name and value; an odd count throws at the last name.
		for (int i = 0; i < pairs.Length; i += 2) Set(target, (string)pairs[i], pairs[i + 1]);
		return target;
	}

	// Every serialized field of an engine type still empty gets a child object (named after the field) or a blank asset.
	static T Fill<T>(T c) where T : Component
	{
		// Stops at MonoBehaviour, so engine base fields are never filled.
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
			{
				// Only serialized fields (public or SerializeField, not NonSerialized) that hold
				// null are filled; value-type fields never hold null, so they are left as they
				// are.
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)) || f.GetValue(c) != null) continue;
				object v = Make(f.FieldType, f.Name, c.transform);
				// Types that Make does not build stay null.
				if (v != null) f.SetValue(c, v);
			}
		return c;
	}

	static object Make(Type type, string name, Transform parent)
	{
		// A GameObject or Transform field gets a child of the same name under the component.
		if (type == typeof(GameObject)) return Obj(name, parent);
		if (type == typeof(Transform)) return Obj(name, parent).transform;
		if (type == typeof(RectTransform)) return Obj(name, parent, typeof(RectTransform)).transform;
		if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(AnimationClip))
		{
			// Blank assets are named after the field.
			var asset = (UnityEngine.Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		if (type == typeof(RenderTexture)) return new RenderTexture(300, 200, 24);
		if (type == typeof(Texture2D)) return new Texture2D(64, 64);
		// Only components from the assembly that defines Component are made; anything else, the
		// game's scripts included, stays null.
		if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(Component).Assembly) return null;
		// A button or toggle is drawn by an image; a toggle's "off" mark is its target graphic.
		Component comp = Obj(name, parent, typeof(Selectable).IsAssignableFrom(type) ? new[] { type, typeof(Image) } : new[] { type }).GetComponent(type);
		if (comp is Toggle toggle) toggle.targetGraphic = Add<Image>("Off", toggle.transform);
		return comp;
	}
}
