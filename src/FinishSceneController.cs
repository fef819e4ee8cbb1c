/*
 * Shows the end-of-level results screen and saves the outcome of the level. Start hides the
 * loading indicator, which is what lets the buttons respond, then hooks all four buttons to one
 * handler and scores the run. The score is turned into 0 to 3 trophies and merged with the stored
 * record for the level and, on a good run, the next level. The screen then picks the effect and
 * sound to play and may post to Facebook. Finally all levels are written back to DataLevels.wcsd,
 * so every change to ConfigurationLevels must happen before that save.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class FinishSceneController : FilesController {

	public ConnectToFacebook connectFacebook;
	public GameObject indicator;
	
	public UIEventListener btnMenu;
	public UIEventListener btnReset;
	public UIEventListener btnNext;
	public UIEventListener btnBanner;
	
	public UILabel lblScore;
	public UILabel lblBestScore;
	public UILabel lblSocialBanner;
	public UILabel lblSocialBestScore;
	public UILabel lblSocialNewLevel;
	
	public List<UISprite> stars = new List<UISprite>();
	public GameObject effects;
	public SoundEffectsController soundEffects;
	
	public UILabel credits;
	
	/// <summary>
	/// Starts true so button clicks are ignored until Start calls ShowIndicator(false).
	/// </summary>
	private bool showIndicator = true;
	private int  numberNextLevel;
	
	[HideInInspector]
	private string url = "http://www.game-studio.example/WorldCupSoccerDance/index.html";
	private string imgUrl = "http://game-studio.example/icono_aplicacion/iconoAplicacion-wcsd.png";
	private string imgPath = @"iconoAplicacion-wcsd.png";
	
	private void Start () {
		
		StartCoroutine(BackgroundSong.FadeIn(10));
			
		// Must run before any click can be handled, because ActionEventsButtons acts only while
		// showIndicator is false.
		ShowIndicator(false);
			
		RegisterMainButtons();
		
		ShowBanner();
		
		ValidateBestScore();
		
		ShowCredits();
	}
	
	private void ShowCredits() {
		credits.text = "Credits:\t\n" + CurrentGameData.currentAutor; 
	}
	
	private void SoloPruebas() {  
		CurrentGameData.currentlySelectedLevel = 1;
		CurrentGameData.currentScoreObtained = "10000";
		CurrentGameData.maximumScore         = "10050";
	}
	
	private void LoadGameIcon() { 
		imgPath = Path.Combine(Application.persistentDataPath, imgPath);
		if(!File.Exists(imgPath)) { LoadImage(); }
	}
	
	//ocultar el boton de banner si ya esta logiado
	public void ShowBanner() {
		if(FB.IsLoggedIn) { 
			btnBanner.gameObject.SetActive(false);
		} 
	}
	
	void LoadImage() { 
		string temp = Path.Combine(Application.streamingAssetsPath, "iconoAplicacion-wcsd.png");
		
        WWW btex = new WWW( temp );
        while( !btex.isDone  ) { }
 
        if( !string.IsNullOrEmpty(btex.error))
        {
            Debug.Log("error! cannot open file: ; " + btex.error);
            return;
        }
		System.IO.File.WriteAllBytes( imgPath, btex.bytes);
    }
	
	
	void ValidateBestScore() {		
		bool isBestScore = false;
		lblScore.text    = CurrentGameData.currentScoreObtained;
		
		print("CurrentGameData.currentScoreObtained : " + CurrentGameData.currentScoreObtained);
		print("CurrentGameData.currentlySelectedLevel : " + CurrentGameData.currentlySelectedLevel);

		// Scores are kept as strings and parsed as long on each comparison, so a non-numeric value
		// makes long.Parse throw a FormatException.
		if(long.Parse(CurrentGameData.currentScoreObtained) > long.Parse(ConfigurationLevels.currentScore()[CurrentGameData.currentlySelectedLevel])) {
			lblBestScore.text = "[FF0000]" + CurrentGameData.currentScoreObtained;
			isBestScore       = true; 
		} else {
			lblBestScore.text = ConfigurationLevels.currentScore()[CurrentGameData.currentlySelectedLevel];
		}
		
		//calculamos las estrellas
		int totalGetStartOnTheScene        = this.GetStarsOnScore();
		
		//actualizamos las imagenes mostradas en la escena
		UpdateImagesStars(totalGetStartOnTheScene);
		
		int tempCurrentLevel               = CurrentGameData.currentlySelectedLevel;
		ParametersLevel currentParamaters  = new ParametersLevel();
		currentParamaters.level            = ConfigurationLevels.level()[tempCurrentLevel]; 
		// Stores the higher of the new score and the stored score, so the saved record never goes
		// down.
		currentParamaters.currentScore     = long.Parse(CurrentGameData.currentScoreObtained) > long.Parse(ConfigurationLevels.currentScore()[tempCurrentLevel]) ? 
			CurrentGameData.currentScoreObtained : ConfigurationLevels.currentScore()[tempCurrentLevel];

		// Trophies are merged the same way: a stored 3 stays 3 even after a 1-trophy run.
		currentParamaters.starsObtained    = totalGetStartOnTheScene > ConfigurationLevels.starsObtanied()[tempCurrentLevel] ? 
			totalGetStartOnTheScene : ConfigurationLevels.starsObtanied()[tempCurrentLevel];

		// The finished level is always saved with stateLevel false.
		currentParamaters.stateLevel       = false;
		
		ConfigurationLevels.UpdateLevel(CurrentGameData.currentlySelectedLevel, currentParamaters);
		
		if(CurrentGameData.currentlySelectedLevel < ConfigurationLevels.level().Count - 1) {
			print(" 1 ");
			
			/*
			 * debemos obtener 2 estrellas o mas para desbloquear los sonidos 
			 */
			if(totalGetStartOnTheScene >= 2) {
				// Tested before the next level's entry is rewritten below; once that rewrite sets
				// it to false, later good runs go to the "bestScore" branch instead.
				if(ConfigurationLevels.stateLevel()[CurrentGameData.currentlySelectedLevel + 1]) { 
					//hemos ganado y pasamos al siguiente nivel usar sonidos
					print(" 1.1 ");
					soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.achieveEffect);
					this.CallSendMessage("newLevel");
					effects.SetActive(true);
				} else { 
					//mejoramos la puntacion actual usar sonido 
					print(" 1.2 ");
					soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.achieveEffect);
					// With 2 or more trophies this sends "bestScore" even when isBestScore is
					// false.
					this.CallSendMessage("bestScore");				
					effects.SetActive(true);
				}
				
				//validamos si el siguiente nivel esta abierto
				if(ConfigurationLevels.stateLevel()[CurrentGameData.currentlySelectedLevel + 1]) { 
					print ("cambiando los datos del siguiente nivel");
					//modificamos el siguiente nivel
					currentParamaters              = new ParametersLevel(); 
					currentParamaters.level        = ConfigurationLevels.level()[CurrentGameData.currentlySelectedLevel + 1]; 
					currentParamaters.currentScore = "0";
					currentParamaters.starsObtained= 0;
					currentParamaters.stateLevel   = false;
					ConfigurationLevels.UpdateLevel(CurrentGameData.currentlySelectedLevel + 1, currentParamaters);				
				}
				
			} else {
				
				/*
				 * validamos si existe un mejor puntaje 
				 */
				if(isBestScore) { 
					print(" 2 "); 
					CallSendMessage("bestScore");
					soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.onlyEffect);
				} else { 
					print(" 3 ");
					soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.onlyEffect);
				}
				
			}
			
		} else { 
			
			// The last level has no next entry to change, so only effects and sound are chosen
			// here.
			if(totalGetStartOnTheScene >= 2) { 
				effects.SetActive(true);
				soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.achieveEffect);
			} else if(isBestScore) { 				
				CallSendMessage("bestScore");
				effects.SetActive(true);
				soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.achieveEffect);
			} else {
				soundEffects.LaunchSoundEffect((int)SoundEffectsController.TypeSound.onlyEffect);
			}
		}
		 
		// Reads the stored trophies after UpdateLevel, so this is already the larger of old and
		// new; Next stays enabled once a level has ever reached 2 trophies, but for the last level.
		UpdatePositionButtons(ConfigurationLevels.starsObtanied()[tempCurrentLevel], totalGetStartOnTheScene);
		// Runs last so the file holds the merged current level and any reset of the next level.
		SaveNewDataOnTheLevel();
	}
	
	private void UpdatePositionButtons(int curStars, int obtainStars) { 				
		// && binds tighter than ||, so this reads (curStars < 2 and obtainStars < 2) or last
		// level.
		if(curStars < 2 && obtainStars < 2 || CurrentGameData.currentlySelectedLevel >= ConfigurationLevels.level().Count - 1) { 
			 btnNext.gameObject.GetComponent<UIButton>().isEnabled = false;
		} 
	}
	
	/// <summary>
	/// Swaps the first totalStars sprites to the trophy icon; stars must hold at least 3 entries,
	/// since GetStarsOnScore can return 3.
	/// </summary>
	private void UpdateImagesStars(int totalStars) { 
		
		if(totalStars == 0) { return; }
			
		//nueva imagen de la copa sd_wc-33-trofeo-icon.png
		
		for(int i = 0 ; i < totalStars ; i ++) { 
			stars[i].spriteName = "sd_wc-33-trofeo-icon";
		}
	}
	
	private int GetStarsOnScore() {
		
		// The long product is divided as an integer before becoming float: with maximumScore
		// 10050, unit is 20100 / 4 = 5025. The cutoffs are then 5025, 10050 and 15075, so a score
		// of 10000 gives 1 trophy, 12000 gives 2, and 3 needs more than 15075.
		float unit       = (long.Parse(CurrentGameData.maximumScore) * 2) / 4;
		int totalStars   = 0;
		
		if(long.Parse(CurrentGameData.currentScoreObtained) <= unit)                           { totalStars = 0; } 
		else if(long.Parse(CurrentGameData.currentScoreObtained) > unit && long.Parse(CurrentGameData.currentScoreObtained) <= unit * 2)    { totalStars = 1; } 
		else if(long.Parse(CurrentGameData.currentScoreObtained) > unit * 2 && long.Parse(CurrentGameData.currentScoreObtained) <= unit * 3) { totalStars = 2; } 
		else if(long.Parse(CurrentGameData.currentScoreObtained) > unit * 3)                   { totalStars = 3; } 

		return totalStars;
	}
	
	//guardamos los datos de los niveles
	private void SaveNewDataOnTheLevel() { 
		// Builds "level,score,stars,state" for each level, joined by ":" with none after the last.
		// The bool prints as True or False, for example "a,500,2,False:b,0,0,True".
		string strFinal = string.Empty; 		
		for(int i = 0 ; i < ConfigurationLevels.level().Count ; i ++) { 
			strFinal += ConfigurationLevels.level()[i] + "," + ConfigurationLevels.currentScore()[i] + "," + ConfigurationLevels.starsObtanied()[i] + "," + ConfigurationLevels.stateLevel()[i]; 		
			if(i != ConfigurationLevels.level().Count - 1) { strFinal += ":"; }
		}
		
		print(strFinal);
		
		//llamamos a la clase de guardado de los niveles
		SaveTextFile(strFinal,"DataLevels.wcsd");
	} 
	
	//registramos los controles de la escena 
	private void RegisterMainButtons() { 
		// All four buttons share one handler, which tells them apart by GameObject name, so each
		// button needs a distinct name.
		btnMenu.onClick   = new UIEventListener.VoidDelegate(ActionEventsButtons);
		btnReset.onClick  = new UIEventListener.VoidDelegate(ActionEventsButtons);
		btnNext.onClick   = new UIEventListener.VoidDelegate(ActionEventsButtons);
		btnBanner.onClick = new UIEventListener.VoidDelegate(ActionEventsButtons);
	}

	//funciones de controles 
	private void ActionEventsButtons(GameObject button) { 
		
		if(!showIndicator) { 
			if(button.name == btnMenu.gameObject.name) { 
				// Going to the menu leaves the background song playing; Reset and Next fade it out
				// first.
				AutoFade.LoadLevel("Scene-Level", 0.5f, 0.5f, Color.black);
			} else if(button.name == btnReset.gameObject.name) { 
				StartCoroutine(BackgroundSong.FadeOut(10));
				AutoFade.LoadLevel("Scene-Game-" + CurrentGameData.currentlySelectedCharacter, 0.5f, 0.5f, Color.black);
			} else if(button.name == btnNext.gameObject.name) { 
				CurrentGameData.currentlySelectedLevel ++;
				StartCoroutine(BackgroundSong.FadeOut(10));
				AutoFade.LoadLevel("Scene-Game-" + CurrentGameData.currentlySelectedCharacter, 0.5f, 0.5f, Color.black);
			} else if(button.name == btnBanner.gameObject.name) { 
				connectFacebook.CallFBLogin();
			}
		}
		
	}
	
	//compartir con los amigos
	private void CallSendMessage(string typeMessage) { 
		string finalMessage = "World Cup Soccer Dance";
		string shareText    = string.Empty;
		
		if(typeMessage == "newLevel") { 
			
			// The label text is used as a format template: {0} is the index + 2 (the next level's
			// number counting from 1), {1} is the score and {2} is the character name.
			shareText = lblSocialNewLevel.text;
			shareText = string.Format(shareText, CurrentGameData.currentlySelectedLevel + 2, CurrentGameData.currentScoreObtained, CurrentGameData.currentlySelectedCharacterName);
			
		} else if(typeMessage == "bestScore") { 
			
			shareText = lblSocialBestScore.text;
			// Here {0} is the score and {1} is the index + 1, so level index 0 appears as 1.
			shareText = string.Format(shareText, CurrentGameData.currentScoreObtained, CurrentGameData.currentlySelectedLevel + 1, CurrentGameData.currentlySelectedCharacterName);

		}
		print("typeMessage : " + typeMessage);		print("shareText = " + shareText);
		// The text is always stored on connectFacebook, even when nothing is posted; any other
		// typeMessage stores an empty string.
		connectFacebook.FeedLinkDescription = shareText;
		
		// Posts only when a Facebook session already exists; otherwise no feed call is made.
		if(FB.IsLoggedIn) {
			connectFacebook.CallFBFeedButton();
		}
	}
	
	//mostrar el indicador cuando se carga la imagen
	private void ShowIndicator(bool isShow) { 
		indicator.SetActive(isShow);
		showIndicator = isShow;
	}

	
}
