using UnityEngine;

public class GameSceneController : MonoBehaviour {
	
	public BallController ball;
	public GameObject popupPause;
	
	public UIEventListener btnPause;
	public UIEventListener btnMenu;
	public UIEventListener btnReset;
	public UIEventListener btnClose;
	
	public bool showPopupPause = false;
	public bool showPopupTutorial = false;
	
	private void Start () {		
		ScenesController.currentScene = Application.loadedLevelName;		
		RegisterMainButtons();
		RegisterPopupPauseButtons();
	}
	
	//registramos botones requeridos por el escenario del juego	
	private void RegisterMainButtons() { 
		btnPause.onClick = new UIEventListener.VoidDelegate(ActionEventButtons); 
	}
	
	//registramos todos los botones de popup en el escenario del juego	
	private void RegisterPopupPauseButtons() { 
		btnMenu.onClick  = new UIEventListener.VoidDelegate(ActionEventButtons);
		btnReset.onClick = new UIEventListener.VoidDelegate(ActionEventButtons);
		btnClose.onClick = new UIEventListener.VoidDelegate(ActionEventButtons);
	}
		
	//funciones que controlan el popup de pausa 
	private void ActionEventButtons(GameObject button) { 
		
		//si el boton no esta presionado
		if(!ball.stateButtonPress) { 
			
			//si el popup no esta activado
			if(!showPopupPause && !showPopupTutorial) { 
				
				//comprobando el boton de pausa muestra el popup
				if(button.name == btnPause.gameObject.name) {
					ShowPopupPause(true);
				}
				
			} else if(showPopupPause && !showPopupTutorial) { 
				
				//comprobando si el popup esta activado
				if(button.name == btnClose.gameObject.name) {
					ShowPopupPause(false);
				} else if(button.name == btnMenu.gameObject.name) { 
					// Leaving the scene only hides the popup and does not resume tweens or the
					// song, as the scene is being replaced.
					ShowPopupPauseWithoutTweens(false);
					AutoFade.LoadLevel("Scene-Level", 0.5f, 0.5f, Color.black);
				} else if(button.name == btnReset.gameObject.name) { 
					ShowPopupPauseWithoutTweens(false);
					AutoFade.LoadLevel("Scene-Game-" + CurrentGameData.currentlySelectedCharacter, 0.5f, 0.5f, Color.black);
				}
				
			}
			
		}
				
	}
	
	//mostrar u ocultar el popup de pausa controlando los iTween correspondientes 
	private void ShowPopupPause(bool isShow) {
		showPopupPause = isShow;
		
		if(isShow) { 
			iTween.Pause(ball.gameObject);
			GameObject.Find("Guitar").GetComponent<SongPlayer>().Pause();
		} else if(!isShow) { 
			iTween.Resume(ball.gameObject);
			GameObject.Find("Guitar").GetComponent<SongPlayer>().Play();
		}
		
		// PauseAnimation is called on both show and hide, so it must toggle; an extra call would
		// leave the animations out of step with the pause state.
		GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Ball").GetComponent<BallController>().PauseAnimation();
		GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Character").GetComponent<CharacterGameController>().PauseAnimation();
		
		popupPause.SetActive(isShow);
	}
	
	//ocultar el popup pause sin modificar los iTween
	private void ShowPopupPauseWithoutTweens(bool isShow) {
		showPopupPause = isShow;
		popupPause.SetActive(isShow);
	}
	
	//pausar el juego y los iTweens  
	public void PauseGameTutorial(bool isShow) { 
		// Same pause and resume as ShowPopupPause but with no popup, tracked by a separate flag.
		showPopupTutorial = isShow;
		
		if(isShow) { 
			iTween.Pause(ball.gameObject);
			GameObject.Find("Guitar").GetComponent<SongPlayer>().Pause();
		} else if(!isShow) { 
			iTween.Resume(ball.gameObject);
			GameObject.Find("Guitar").GetComponent<SongPlayer>().Play();
		}
		
		GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Ball").GetComponent<BallController>().PauseAnimation();
		GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Character").GetComponent<CharacterGameController>().PauseAnimation();
	}
	
	//obtenemos el estado del tutorial cuando se ejecute el evento par aque la pelota se resuma automatica 
	public bool IsPopupPauseGameTutorial() { 
		return showPopupTutorial;
	}
	
}
