// The scene that Unity's editor would have held: every object the scripts look up, with the
// components they take from it, and the prefabs set on GameManager and IngameField. No art: sprites
// are blank, with a size so that a tap at their place hits them.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
	/// <summary>
	/// Every object made by Prefab, in the order it was made. Build hands each one to Host.Prefab
	/// once the whole scene exists, then empties the list, so a second Build starts with none.
	/// </summary>
	static List<GameObject> s_Prefabs = new List<GameObject>();

	/// <summary>
	/// Builds the scene; GameManager's object comes last, so that its Start runs after the ones it
	/// calls into.
	/// </summary>
	public static void Build()
	{
		Add("tk2dCamera").AddComponent<Camera>();
		Add("InputHelper").AddComponent<InputHelper>();
		GameObject sound = Add("SoundManager");
		// The five sources are children of SoundManager and are created before its component is
		// attached, so they already exist at that point.
		foreach (string source in new string[] { "SoundSource", "MusicSource", "MusicSource2", "VoiceSource", "VoiceSource2" })
		{
			Add(source, sound, 0, 0).AddComponent<AudioSource>();
		}
		sound.AddComponent<SoundManager>();

		// Full-screen sprites are 1280x720 centred at (640, 360), so they cover the screen
		// exactly. The name added here goes into this sprite's collection, and the host's screen
		// listing takes a sprite's name from that list by its spriteId.
		Sprite("Background", null, 640, 360, 1280, 720).Collection.spriteNames.Add("blank");
		Sprite("ScreenFader", null, 640, 360, 1280, 720).color = new Color(0, 0, 0, 1);
		// Sprite returns the component rather than the object, so the object is found again by
		// name. GameObject.Find returns a single object, so this depends on no earlier object
		// having the same name.
		GameObject.Find("ScreenFader").AddComponent<ScreenFader>();
		GameObject logos = Add("Logos");
		logos.AddComponent<Helper_GameObjectKiller>();
		for (int i = 1; i <= 3; i++)
		{
			// Each logo starts fully transparent (alpha 0) and gets its own ScreenFader whose fade
			// colour is opaque white, unlike the black screen fader above.
			Sprite("Logo_0" + i, logos, 640, 360, 600, 300).color = new Color(1, 1, 1, 0);
			GameObject.Find("Logo_0" + i).AddComponent<ScreenFader>().FADE_COLOR = new Color(1, 1, 1, 1);
		}

		// Starting at y = -360 puts a popup's centre one screen height (720) below the screen
		// centre, fully off screen, and it rises to 360.
		GameObject center = Popup("CenterPopUp", -360);
		Sprite("Tutorial_Image", center, 0, 120, 300, 150);
		Text("Center_Text", center, 0, -20);
		Labels(Button("Center_Button", center, 0, -200, 200, 60), "Center_Button");

		// Hint and Subtitle stop at y = 130, in the lower part of the screen rather than at its
		// centre.
		GameObject hint = Popup("Hint", -360, 130);
		Text("Hint_Text0", hint, 0, 30);
		Text("Hint_Text1", hint, 0, -30);

		GameObject subtitle = Popup("Subtitle", -360, 130);
		Sprite("Subtitle_Character", subtitle, -520, 0, 160, 200);
		Text("Subtitle_Text", subtitle, 0, 0);
		Labels(Button("Subtitle_Button", subtitle, 480, -60, 160, 60), "Subtitle_Button_01");

		GameObject menu = Popup("MainMenu", -360);
		for (int i = 1; i <= 5; i++)
		{
			// The buttons step 80 down from the popup's centre: i = 1 gives y 160 and i = 5 gives
			// -160. With the menu at 360, that is 520 down to 200 on screen.
			Labels(Button("Button_0" + i, menu, 0, 240 - 80 * i, 300, 60), "Button_0" + i);
		}
		// This popup starts at y 800, above the 720-high screen, and moves down to 660. The popup
		// itself is the 400x80 tap target, and its two texts are children.
		GameObject changePlayer = Popup("ChangePlayerPopUp", 800, 660);
		changePlayer.AddComponent<tk2dSprite>().size = new Vector2(400, 80);
		changePlayer.AddComponent<ClickableTK2DSpriteButton>();
		Text("ChangePlayer_Header", changePlayer, 0, 15);
		Text("ChangePlayer_Click", changePlayer, 0, -15);

		BuildIngame();

		GameObject language = Popup("LanguagePopUp", -360);
		Text("Language_Header", language, 0, 250);
		for (int i = 1; i <= 5; i++)
		{
			// These highlight buttons get no labels, unlike the menu's buttons.
			Button("Language_TextLine_0" + i + "_Highlight", language, 0, 240 - 80 * i, 400, 60);
		}

		GameObject profile = Popup("ProfilePopUp", -360);
		Text("Profile_Header", profile, 0, 300);
		for (int i = 1; i <= 5; i++)
		{
			// Each profile line's text and its highlight button share one position, with rows at y
			// 220, 150, 80, 10 and -60.
			Text("Profile_TextLine_0" + i, profile, 0, 290 - 70 * i);
			Button("Profile_TextLine_0" + i + "_Highlight", profile, 0, 290 - 70 * i, 500, 60);
		}
		for (int i = 1; i <= 4; i++)
		{
			// x = -650 + 260 i gives -390, -130, 130 and 390, so the four buttons are evenly
			// spaced around the centre.
			Labels(Button("Profile_Button_0" + i, profile, -650 + 260 * i, -200, 240, 60), "Profile_Button_0" + i);
		}

		GameObject trophies = Popup("TrophiesPopUp", -360);
		for (int i = 0; i < GlobalDefines.Trophy_Count; i++)
		{
			// Five trophies per row, 200 apart from x -400 to 400, with rows 130 apart starting at
			// y 220. For example, trophy 7 is column 2, row 1, at (0, 90).
			Button("Trophy_" + i, trophies, -400 + 200 * (i % 5), 220 - 130 * (i / 5), 100, 100);
		}
		foreach (int i in new int[] { 0, 1, 4, 7, 10 })
		{
			// Only these five trophies get a text, and all of them share one place below the grid.
			Text("Trophy_" + i + "_Text", trophies, 0, -100);
		}
		Text("Trophy_SubText", trophies, 0, -160);
		Labels(Button("Trophies_Button", trophies, 0, -260, 200, 60), "Trophies_Button");

		Labels(Button("Credits_Button", Popup("CreditsPopUp", -360), 0, -260, 200, 60), "Credits_Button");

		Question("DeleteQuestionPopUp", "DeleteQuestion");

		GameObject puzzleFinished = Popup("PuzzleFinishedPopUp", -360);
		Text("PuzzleFinished_Text", puzzleFinished, 0, 60);
		Labels(Button("PuzzleFinished_Button", puzzleFinished, 0, -100, 200, 60), "PuzzleFinished_Btn");

		Question("SafetyQuestionPopUp", "SafetyQuestion");

		Question("TimesUpPopUp", "TimesUp");

		// This button has no parent and no scroller, so it stays fixed near the top right corner
		// at (1200, 660).
		Button("Appoxee_Button", null, 1200, 660, 80, 80);
		Add("AppoxeeManager").AddComponent<AppoxeeManager>();

		// Prefabs are handed over only after GameManager is built, because BuildGameManager itself
		// makes several of them.
		BuildGameManager();
		foreach (GameObject prefab in s_Prefabs)
		{
			Host.Prefab(prefab);
		}
		s_Prefabs.Clear();
	}

	/// <summary>
	/// The play field: cell (column i, row j) sits at (-340 + 68 i, -272 + 68 j) from the popup's
	/// centre, and so at (300 + 68 i, 88 + 68 j) on screen.
	/// </summary>
	static void BuildIngame()
	{
		// This popup starts lower than the others, at -400 instead of -360.
		GameObject ingame = Popup("Ingame", -400);
		Text("Ingame_LevelText", ingame, -520, 320);
		for (int i = 1; i <= 4; i++)
		{
			// y = 250 - 90 i gives 160, 70, -20 and -110; the fourth button gets no labels.
			GameObject button = Button("Ingame_Button_0" + i, ingame, -520, 250 - 90 * i, 200, 70);
			if (i < 4)
			{
				Labels(button, "Ingame_Button_0" + i);
			}
		}
		Add("Ingame_Elements", ingame, 0, 0);
		for (int j = 0; j < GlobalDefines.NUMBER_OF_ROWS; j++)
		{
			// Each row is a child of the popup and its tiles are children of the row, so a tile's
			// x comes from its column alone and its y from its row.
			GameObject row = Add("Row_" + j, ingame, 0, GlobalDefines.FIRST_ROW_Y_POS + GlobalDefines.ROW_SPACING * j);
			for (int i = 0; i < GlobalDefines.NUMBER_OF_COLS; i++)
			{
				Sprite("WhiteTile_" + i, row, GlobalDefines.FIRST_COL_X_POS + GlobalDefines.COL_SPACING * i, 0, 68, 68);
			}
		}
		// Both bars sit at x 520, right of centre: the time bar at y 200 and the progress bar at
		// the popup's centre height.
		Bar("Ingame_TimeBar", ingame, 200);
		// Bar returns nothing, so the time bar is found by name. The 40-wide clock centred at -130
		// spans -150 to -110, ending at the bar's left edge (half of 220 is 110).
		Sprite("Ingame_TimeBar_Clock", GameObject.Find("Ingame_TimeBar"), -130, 0, 40, 40);
		Bar("Ingame_ProgressBar", ingame, 0);
		Text("Ingame_NoMovesText", ingame, 0, 0);
		Text("Ingame_TimesUpText", ingame, 0, 40);

		GameObject element = Prefab("Ingame_Element");
		element.AddComponent<IngameElement>();
		// 68x68 is the same size as a tile.
		element.AddComponent<tk2dSprite>().size = new Vector2(68, 68);
		element.AddComponent<ClickableTK2DSpriteButton>();
		Add("Ingame_Element_Explosion", element, 0, 0).AddComponent<ParticleEmitter>();

		GameObject bomb = Prefab("Ingame_Element_Bomb_Particles");
		Add("Ingame_Element_Bomb_Particle_System", bomb, 0, 0).AddComponent<ParticleSystem>();

		// The prefab fields are set only after AddComponent returns, so any IngameField code that
		// runs inside AddComponent would still see them unset. The same holds for GameManager
		// below.
		IngameField field = Add("Ingame_Frame", ingame, 0, 0).AddComponent<IngameField>();
		field.ElementPrefab = element;
		field.ChosenElementPrefab = Highlighter("Ingame_ChosenElement");
		field.ShouldBeChosenElementPrefab = Highlighter("Ingame_HintElement");
		field.Elements_Bomb_Particles_Prefab = bomb;
		field.Elements_Fuse_Particles_Prefab = Prefab("Ingame_Element_Fuse_Particles");
		field.Elements_Fuse_Particles_Prefab.AddComponent<ParticleSystem>();
		field.Elements_Core_Particles_Prefab = Prefab("Ingame_Element_Core_Particles");
		field.Elements_Core_Particles_Prefab.AddComponent<ParticleSystem>();
	}

	static void BuildGameManager()
	{
		GameObject locks = Prefab("Corridor_Locks");
		for (int i = 1; i <= 6; i++)
		{
			Sprite("Lock_0" + i, locks, -500 + 200 * (i - 1), 0, 60, 60);
		}
		GameObject adam = Prefab("FinalRoom_Adam");
		adam.AddComponent<tk2dSprite>().size = new Vector2(200, 400);
		GameObject dust = Prefab("Nature_Dust");
		dust.AddComponent<tk2dSprite>().size = new Vector2(1280, 720);

		GameObject trophy = Prefab("TrophyWonPopUp");
		trophy.tag = "Respawn";
		trophy.AddComponent<TrophyWonRenderer>();
		PopUpScroller scroller = trophy.AddComponent<PopUpScroller>();
		// The trophy popup drops from y 820, above the screen, to 620 near the top right. It uses
		// depth 1, while the other popups use 3.
		scroller.START_POSITION_OFFSCREEN = new Vector3(1120, 820, 1);
		scroller.END_POSITION_ONSCREEN = new Vector3(1120, 620, 1);
		// Prefab placed this object at (640, 360); moving it to its start position makes it begin
		// off screen.
		trophy.transform.localPosition = scroller.START_POSITION_OFFSCREEN;
		Sprite("TrophyWon_Image", trophy, 0, 0, 120, 120);

		// GameManager is made after every prefab it is given and is the last object in the scene.
		GameManager manager = Add("GameManager").AddComponent<GameManager>();
		manager.Corridor_Locks_Prefab = locks;
		manager.Corridor_Sunrays_Prefab = Sunrays("Corridor_Sunrays");
		manager.FinalRoom_Sunrays_Prefab = Sunrays("FinalRoom_Sunrays");
		manager.Nature_Sunrays_Prefab = Sunrays("Nature_Sunrays");
		manager.StartingRoom_Sunrays_Prefab = Sunrays("StartingRoom_Sunrays");
		manager.FinalRoom_Adam_Prefab = adam;
		manager.Nature_Dust_Prefab = dust;
		manager.StartingRoom_BckFeature01 = Feature("StartingRoom_Desk");
		manager.StartingRoom_BckFeature02 = Feature("StartingRoom_Board");
		manager.StartingRoom_BckFeature03 = Feature("StartingRoom_Calendar");
		manager.StartingRoom_BckFeature04 = Feature("StartingRoom_Peephole");
		manager.TrophyWonPopUp = trophy;
	}

	static GameObject Add(string name)
	{
		return Add(name, null, 0, 0);
	}

	static GameObject Add(string name, GameObject parent, float x, float y)
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
		{
			// The parent is set before localPosition, so (x, y) is relative to the parent. Unity
			// keeps an object's world position when its parent changes, so setting the parent last
			// would change these numbers. For example, Center_Text at (0, -20) under CenterPopUp
			// at (640, -360) sits at (640, -380) in the world.
			obj.transform.parent = parent.transform;
		}
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	/// <summary>
	/// Built in the scene, and taken out of it with its children once the scene is built.
	/// </summary>
	static GameObject Prefab(string name)
	{
		// Prefabs are built as root objects at the screen centre.
		GameObject prefab = Add(name, null, 640, 360);
		s_Prefabs.Add(prefab);
		return prefab;
	}

	/// <summary>
	/// A blank sprite of the given size, centred on its position.
	/// </summary>
	static tk2dSprite Sprite(string name, GameObject parent, float x, float y, float width, float height)
	{
		tk2dSprite sprite = Add(name, parent, x, y).AddComponent<tk2dSprite>();
		sprite.size = new Vector2(width, height);
		return sprite;
	}

	static tk2dTextMesh Text(string name, GameObject parent, float x, float y)
	{
		return Add(name, parent, x, y).AddComponent<tk2dTextMesh>();
	}

	static GameObject Button(string name, GameObject parent, float x, float y, float width, float height)
	{
		GameObject button = Sprite(name, parent, x, y, width, height).gameObject;
		// A button is a sized sprite with a ClickableTK2DSpriteButton on the same object.
		button.AddComponent<ClickableTK2DSpriteButton>();
		return button;
	}

	/// <summary>
	/// A button's label and its shadow.
	/// </summary>
	static void Labels(GameObject button, string prefix)
	{
		Text(prefix + "_Text", button, 0, 0);
		// The shadow sits 2 units right of and 2 units below its label.
		Text(prefix + "_Text_Shadow", button, 2, -2);
	}

	/// <summary>
	/// A question: its text, and its two answers, the first on the left.
	/// </summary>
	static void Question(string popup, string prefix)
	{
		GameObject question = Popup(popup, -360);
		Text(prefix + "_Text", question, 0, 60);
		// The answers sit at x -150 and 150, 60 below the popup's centre, and the question text is
		// 60 above it.
		Labels(Button(prefix + "_Button_01", question, -150, -60, 200, 60), prefix + "_Button_01");
		Labels(Button(prefix + "_Button_02", question, 150, -60, 200, 60), prefix + "_Button_02");
	}

	/// <summary>
	/// Scrolls in from below the screen to the centre, or to the given height.
	/// </summary>
	static GameObject Popup(string name, float startY, float endY = 360)
	{
		// The popup is placed at its off-screen start, the same point as START_POSITION_OFFSCREEN,
		// and keeps x 640 on the way in.
		GameObject popup = Add(name, null, 640, startY);
		PopUpScroller scroller = popup.AddComponent<PopUpScroller>();
		scroller.START_POSITION_OFFSCREEN = new Vector3(640, startY, 3);
		scroller.END_POSITION_ONSCREEN = new Vector3(640, endY, 3);
		return popup;
	}

	static void Bar(string name, GameObject parent, float y)
	{
		GameObject bar = Sprite(name, parent, 520, y, 220, 30).gameObject;
		bar.AddComponent<tk2dClippedSpriteSample>();
		ProgressBar progress = bar.AddComponent<ProgressBar>();
		// -110 and 110 are the bar's left and right edges, half of its 220 width on either side of
		// its centre.
		progress.ZeroXPosition = -110;
		progress.FullXPosition = 110;
		// Each bar gets a light child with this same name.
		Sprite("Ingame_ProgressBar_Light", bar, 0, 0, 10, 30);
	}

	/// <summary>
	/// Each child turns or circles while its particles glow.
	/// </summary>
	static GameObject Highlighter(string name)
	{
		GameObject highlighter = Prefab(name);
		highlighter.AddComponent<tk2dSprite>().size = new Vector2(68, 68);
		highlighter.AddComponent<IngameChosenElement>();
		GameObject ring = Add(name + "_Ring", highlighter, 0, 0);
		ring.AddComponent<ParticleSystem>();
		// The ring turns once every 2 seconds, and the spark below circles the centre at radius 30
		// once every 1.5 seconds.
		ring.AddComponent<Helper_RotateObject>().TimeForOneCircle = 2;
		GameObject spark = Add(name + "_Spark", highlighter, 0, 0);
		spark.AddComponent<ParticleSystem>();
		Helper_MoveObjectInCircleAroundParent circle = spark.AddComponent<Helper_MoveObjectInCircleAroundParent>();
		circle.MoveRadius = 30;
		circle.TimeForOneCircle = 1.5f;
		return highlighter;
	}

	static GameObject Sunrays(string name)
	{
		GameObject sunrays = Prefab(name);
		for (int i = 1; i <= 3; i++)
		{
			// Three 100x400 rays at x -100, 100 and 300, each 200 above the object's centre.
			Sprite("Sunray_0" + i, sunrays, -300 + 200 * i, 200, 100, 400);
		}
		sunrays.AddComponent<Sunrays>();
		return sunrays;
	}

	static GameObject Feature(string name)
	{
		GameObject feature = Prefab(name);
		feature.AddComponent<tk2dSprite>().size = new Vector2(300, 200);
		return feature;
	}
}
