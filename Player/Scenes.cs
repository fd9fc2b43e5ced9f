/*
 * register maps each scene index from Settings to a builder method, which Engine.loadScene later
 * calls to create that scene's objects. Each builder places a camera, makes the scene's controller
 * with withSounds, and fills the controller's public fields with objects made by obj, sprite,
 * button and text, positioned in world units around the origin. Objects that must start hidden are
 * switched off by inactive. The tile and level-button templates go through Engine.prefab, which
 * takes them out of the scene so they serve only as sources for copies. Level data is read from
 * resources embedded in this assembly.
 */
using System.IO;
using UnityEngine;

namespace Player
{
	/// <summary>
	/// Builds the game's five scenes in code, as the engine would load them, wiring every public
	/// field that their controllers read. Sprites are blank placeholders named after their field.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// Must run before any Engine.loadScene call, because loadScene looks the index up in
		/// Engine.scenes; the Game constructor calls it. Running it again only overwrites the same
		/// five keys.
		/// </summary>
		public static void register()
		{
			Engine.scenes[Settings.MENU_SCENE] = menu;
			Engine.scenes[Settings.GAME_SCENE] = game;
			Engine.scenes[Settings.PACK_SCENE] = pack;
			Engine.scenes[Settings.CHOOSE_LEVEL_SCENE] = chooseLevel;
			Engine.scenes[Settings.TUTORIAL_SCENE] = tutorial;
		}

		private static GameObject obj(string name, float x, float y, Transform parent = null)
		{
			var go = new GameObject(name);
			// Because localPosition is set next, x and y always end up as the local position:
			// offsets from parent when one is given, world coordinates when parent is null.
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		private static GameObject sprite(string name, float x, float y, Transform parent = null)
		{
			GameObject go = obj(name, x, y, parent);
			// The sprite takes the object's own name, so Game.screen prints each object as name
			// [name].
			go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
			return go;
		}

		// A sprite that takes taps.
		private static GameObject button(string name, float x, float y, Transform parent = null)
		{
			GameObject go = sprite(name, x, y, parent);
			// Physics2D.RaycastAll tests only BoxCollider2D components, so an object without one
			// can never be tapped.
			go.AddComponent<BoxCollider2D>();
			return go;
		}

		private static GameObject text(string name, string value, float x, float y, Transform parent = null)
		{
			GameObject go = obj(name, x, y, parent);
			go.AddComponent<TextMesh>().text = value;
			return go;
		}

		private static GameObject inactive(GameObject go)
		{
			// Children attached afterwards are still created, but activeInHierarchy stays false
			// for them until this parent is switched on, so taps and the screen listing skip the
			// whole group.
			go.SetActive(false);
			return go;
		}

		private static T withSounds<T>(string name, params string[] clips) where T : MonoBehaviour, new()
		{
			var go = new GameObject(name);
			// The controller and its sources share one GameObject, with one AudioSource per clip
			// in the order given. A controller that calls GetComponent<AudioSource>() therefore
			// gets the first clip, which is "click" in every scene here.
			T controller = go.AddComponent<T>();
			foreach (string clip in clips) go.AddComponent<AudioSource>().clip = new AudioClip(clip);
			return controller;
		}

		private static void camera(float orthographicSize)
		{
			// The camera sits at the origin, and its orthographicSize is half the visible height.
			// With size 5 the view spans y from -5 to 5, and on the 720 by 1280 screen the half
			// width is 5 * 720 / 1280 = 2.8125.
			obj("Main Camera", 0, 0).AddComponent<Camera>().orthographicSize = orthographicSize;
		}

		private static TextAsset level(string file)
		{
			// A name that matches no embedded resource gives a null stream, so the StreamReader
			// then throws. The TextAsset is named after the file, without the Levels/ prefix.
			using (Stream s = typeof(Scenes).Assembly.GetManifestResourceStream("Levels/" + file))
				return new TextAsset(new StreamReader(s).ReadToEnd()) { name = file };
		}

		private static void menu()
		{
			camera(5);
			MenuController menu = withSounds<MenuController>("MenuController", "click");
			menu.x5 = level("5x5.txt");
			menu.x6 = level("6x6.txt");
			menu.x7 = level("7x7.txt");
			menu.x8 = level("8x8.txt");
			menu.x9 = level("9x9.txt");
			menu.levelText = text("levelText", "", 0, 3.5f);
			menu.passedText = text("passedText", "", 0, 3f);
			menu.packText = text("packText", "", 0, 2.5f);
			menu.playBt = button("playBt", 0, 1.2f);
			menu.HelpBt = button("HelpBt", -1.2f, -0.2f);
			menu.rateBt = button("rateBt", 0, -0.2f);
			menu.fbShareBt = button("fbShareBt", 1.2f, -0.2f);
			menu.musicBt = button("musicBt", -1.2f, -1.4f);
			menu.soundBt = button("soundBt", 0, -1.4f);
			menu.fbInviteBt = button("fbInviteBt", 1.2f, -1.4f);
			menu.soundOn = new Sprite("soundOn");
			menu.soundOff = new Sprite("soundOff");
			menu.musicOn = new Sprite("musicOn");
			menu.musicOff = new Sprite("musicOff");
			menu.alertDialog = inactive(sprite("alertDialog", 0, 0));
			// The alert text and its close button are children of the inactive dialog, so they
			// show and take taps only once alertDialog is activated.
			menu.alertText = text("alertText", "", 0, 0.5f, menu.alertDialog.transform);
			menu.alertCloseBt = button("alertCloseBt", 0, -0.8f, menu.alertDialog.transform);

			withSounds<MusicSingleton>("MusicSingleton", "music");

			CrossPromotionController promotion = withSounds<CrossPromotionController>("CrossPromotionController", "click");
			promotion.crossPromotionObj = inactive(sprite("crossPromotionObj", -1.126f, -3.2f));
			GameObject[] icons = new GameObject[3], sprites = new GameObject[3];
			// The icons sit in a row inside crossPromotionObj at x 0.3, 1.126 and 1.952, each
			// scaled to 0.7, which also shrinks its tap area. Each child sprite object starts with
			// an empty SpriteRenderer, so Game.screen skips it until a sprite is assigned.
			for (int i = 0; i < 3; i++) {
				icons[i] = inactive(button("icon" + (i + 1), 0.3f + 0.826f * i, 0, promotion.crossPromotionObj.transform));
				icons[i].transform.localScale = new Vector3(0.7f, 0.7f, 1);
				sprites[i] = obj("sprite" + (i + 1), 0, 0, icons[i].transform);
				sprites[i].AddComponent<SpriteRenderer>();
			}
			promotion.icon1 = icons[0];
			promotion.icon2 = icons[1];
			promotion.icon3 = icons[2];
			promotion.sprite1 = sprites[0];
			promotion.sprite2 = sprites[1];
			promotion.sprite3 = sprites[2];
		}

		private static void game()
		{
			camera(5);
			GameController game = withSounds<GameController>("GameController", "click", "tick", "passed", "screenshot");
			GameObject tile = sprite("tile", 0, 0);
			tile.AddComponent<BoxCollider2D>();
			TileController tileController = tile.AddComponent<TileController>();
			tileController.tiles = new Tile[11];
			for (int type = 0; type < 11; type++) {
				tileController.tiles[type] = new Tile { offSprite = new Sprite("tile" + type + "_off"), onSprite = new Sprite("tile" + type + "_on") };
			}
			game.tilePrefab = Engine.prefab(tile);
			game.board = obj("board", 0, 0);
			game.levelText = text("levelText", "", -1.5f, 4.3f);
			game.packText = text("packText", "", 1.5f, 4.3f);
			game.moveText = text("moveText", "", 0, 3.7f);
			game.nextBt = inactive(button("nextBt", 0, -3));
			game.restartBt = button("restartBt", -1.8f, -4);
			game.levelBt = button("levelBt", -0.6f, -4);
			game.facebookBt = button("facebookBt", 0.6f, -4);
			game.homeBt = button("homeBt", 1.8f, -4);
			game.confirmDialog = inactive(sprite("confirmDialog", 0, 0));
			game.confirmText = text("confirmText", "", 0, 0.6f, game.confirmDialog.transform);
			game.yesBt = button("yesBt", -0.8f, -0.6f, game.confirmDialog.transform);
			game.noBt = button("noBt", 0.8f, -0.6f, game.confirmDialog.transform);
			game.rateDialog = inactive(sprite("rateDialog", 0, 0));
			game.rateOkBt = button("rateOkBt", -0.8f, -0.6f, game.rateDialog.transform);
			game.rateLaterBt = button("rateLaterBt", 0.8f, -0.6f, game.rateDialog.transform);
		}

		private static void pack()
		{
			camera(5);
			PackController pack = withSounds<PackController>("PackController", "click");
			pack.packBts = new GameObject[5];
			// Sizes 5 to 9 are placed from y 3.6 downwards in steps of 1.2, so 9x9 lands at 3.6 -
			// 4.8 = -1.2. The array index is size - 5, which PackController turns back into a size
			// by adding FIRST_PACK.
			for (int size = 5; size <= 9; size++) {
				pack.packBts[size - 5] = button("pack" + size + "x" + size, 0, 3.6f - 1.2f * (size - 5));
			}
			pack.backBt = button("backBt", 0, -3.6f);
		}

		private static void chooseLevel()
		{
			// This camera shows y from -90 to 90, 18 times the range of the other scenes. Its
			// template and the four navigation buttons are scaled by 12 to suit, and packText at y
			// 82 sits near the top edge.
			camera(90);
			ChooseLevelController choose = withSounds<ChooseLevelController>("ChooseLevelController", "click");
			GameObject levelBt = button("levelBt", 0, 0);
			levelBt.transform.localScale = new Vector3(12, 12, 1);
			LevelButtonController levelBtController = levelBt.AddComponent<LevelButtonController>();
			// Because the text is a child of the template, Engine.instantiate points this field at
			// each clone's own text rather than at the template's.
			levelBtController.text = text("text", "", 0, 0, levelBt.transform);
			levelBtController.currentBtSpr = new Sprite("currentBtSpr");
			levelBtController.disableBtSpr = new Sprite("disableBtSpr");
			choose.levelBtPrefab = Engine.prefab(levelBt);
			choose.board = obj("board", 0, 0);
			choose.packText = text("packText", "", 0, 82);
			choose.previewBt = scaled(button("previewBt", -30, -62));
			choose.nextBt = scaled(button("nextBt", 30, -62));
			choose.BackBt = scaled(button("BackBt", -30, -80));
			choose.playBt = scaled(button("playBt", 30, -80));
		}

		private static GameObject scaled(GameObject go)
		{
			go.transform.localScale = new Vector3(12, 12, 1);
			return go;
		}

		private static void tutorial()
		{
			camera(5);
			TutorialController tutorial = withSounds<TutorialController>("TutorialController", "click", "rotate", "passed");
			tutorial.board = obj("board", 0, 0);
			tutorial.tileOrg = sprite("tileOrg", -1.5f, 1);
			tutorial.tile1 = tutorialTile("tile1", -0.5f, 1, -90, true);
			tutorial.tile2 = tutorialTile("tile2", 0.5f, 1, 0, false);
			tutorial.tile3 = tutorialTile("tile3", 0.5f, 0, -90, false);
			tutorial.tile4 = tutorialTile("tile4", 1.5f, 0, 0, false);
			tutorial.tile5 = tutorialTile("tile5", 0.5f, -1, -90, false);
			tutorial.tile1Finish = new Sprite("tile1Finish");
			tutorial.tile2Finish = new Sprite("tile2Finish");
			tutorial.tile3Finish = new Sprite("tile3Finish");
			tutorial.tile4Finish = new Sprite("tile4Finish");
			tutorial.tile5Finish = new Sprite("tile5Finish");
			tutorial.selectedBorder = sprite("selectedBorder", -0.5f, 1);
			// sprite() always sets z to 0, so this second assignment is what moves the border,
			// placed over tile1, to z -0.5.
			tutorial.selectedBorder.transform.localPosition = new Vector3(-0.5f, 1, -0.5f);
			tutorial.guideText = text("guideText", "", 0, 3.5f);
			tutorial.homeBt = button("homeBt", -1.8f, -4);
			tutorial.nextBt = inactive(button("nextBt", 0, -3));
		}

		// Each turn the tutorial animates starts from the angle that the tile is built with.
		private static GameObject tutorialTile(string name, float x, float y, float angle, bool takesTaps)
		{
			GameObject go = button(name, x, y);
			// The angle is in degrees about the z axis. Game.screen prints it as rot when it is
			// nonzero.
			go.transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
			// Only tile1 is built with takesTaps true. The other tiles keep a collider, but it is
			// disabled, and RaycastAll ignores disabled colliders.
			go.collider2D.enabled = takesTaps;
			return go;
		}
	}
}
