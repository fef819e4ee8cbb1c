/*
 * Builds the level menu. On Start it waits for the saved level data, has the distributor make the
 * buttons, then fills each with its label, stars and lock. Clicking an open level records its
 * zero-based index, fades the menu song out and loads the selected character's game scene.
 */
using UnityEngine;
using System.Collections;

public class LevelSceneController : FilesController {

	public DistributorObjects distributor;

	private void Start () {
		StartCoroutine(LoadLevels());
	}

	//leemos los niveles guardados y mostramos sus botones
	private IEnumerator LoadLevels() {
		yield return StartCoroutine(ReadFile("DataLevels.wcsd"));
		ConfigurationLevels.ReadLevels(response);

		// Set from the parsed level count before InitializeMeshObjects; the loop below indexes the
		// ConfigurationLevels lists by each button's position, so they need at least as many
		// entries.
		distributor.numberOfMeshObjects = ConfigurationLevels.level().Count;
		distributor.InitializeMeshObjects();

		for(int i = 0 ; i < distributor.propertiesObjects.Count ; i ++) {
			ShowLevel(i, distributor.propertiesObjects[i]);
		}
	}

	private void ShowLevel(int index, ButtonProperties button) {
		bool locked = ConfigurationLevels.stateLevel()[index];
		UISprite[] stars = { button.star1, button.star2, button.star3 };

		button.label.text = ConfigurationLevels.level()[index];
		// The star count must be 0 to 3; for "1,500,2,False" star1 and star2 get the sprite and
		// star3 stays empty.
		for(int i = 0 ; i < ConfigurationLevels.starsObtanied()[index] ; i ++) {
			stars[i].spriteName = "sd_wc-33-trofeo-icon";
		}
		button.locking.enabled = locked;
		button.gObject.GetComponent<UIButton>().isEnabled = !locked;
		// index is this call's own parameter, so each button's delegate keeps its own level.
		button.listener.onClick = delegate(GameObject go) { ChooseLevel(index); };
	}

	//elegimos el nivel y pasamos al juego
	private void ChooseLevel(int index) {
		CurrentGameData.currentlySelectedLevel = index;
		StartCoroutine(BackgroundSong.FadeOut(10));
		AutoFade.LoadLevel("Scene-Game-" + CurrentGameData.currentlySelectedCharacter, 0.5f, 0.5f, Color.black);
	}
}
