/*
 * Drives the menu, item-choice and game screens and the mode switches inside a game. Every screen
 * change goes through changeScreen. Choosing a gun or a bomb activates the matching mode object on
 * Game and sets the background sprite (index 0 for menu, 1 for gun, 2 for bomb). Locked bombs are
 * unlocked through the RxPopup result and tracked in Game.openItemList and PlayerPrefs. init must
 * run before btnChooseBomb, because init creates the subscription holder.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using GoogleMobileAds.Api;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine.Advertisements;
public class UI : MonoBehaviour
{
	public Game game;

	[Header("Экраны")]
	public CanvasGroup menuCanvasGroup;
	public CanvasGroup chooseCanvasGroup;
	public CanvasGroup gameCanvasGroup;

	[Header("Меню")]
	public Text policyText;
	public Text playText;
	public Text moreGamesText;

	[Header("Выбор итема")]
	public List<Button>  lockBtnList;
	public int chooseItem;
	public int chooseItemBomb;

	[Header("Прочее")]
	public string urlMoreGames;
	public string urlPolicy;

	[Header("Параметры")]
	public BoolReactiveProperty isFireMode;

	[Header("Звуки")]
	public AudioSource clickSnd;
	public AudioSource clickPartSnd;
	public AudioSource clickBackSnd;

	[Header("Изменение режимов")]
	public Transform gunTrans;
	public Vector3 mode2DPosition;
	public Vector3 mode2DAngle;
	public Vector3 mode3DPosition;
	public Vector3 mode3DAngle;
	public Vector3 mode3DFacePosition;
	public Vector3 mode3DFaceAngle;

	/// <summary>
	/// Holds the subscription waiting on the popup result. It is cleared before each new wait, so
	/// repeated taps on a locked item leave only one subscription.
	/// </summary>
	private CompositeDisposable adsDisposible;

	public void init()
	{
		this.adsDisposible = new CompositeDisposable();
		this.showChoose();

		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			this.policyText.text = "Политика Конфиденциальности";
			this.playText.text = "ИГРАТЬ";
			this.moreGamesText.text = "ДРУГИЕ ИГРЫ";
		}

		// Applies the saved sound flag once, as volume 1 or 0, to the AudioSources that
		// FindObjectsOfType returns at init.
		foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
		{
			audioSource.volume = Preferences.soundEnabled.Value ? 1 : 0;
		}
	}

	public void btnPlay()
	{
		this.clickSnd.Play();
		changeScreen(this.chooseCanvasGroup, this.menuCanvasGroup, 1);
	}

	public void btnMoreGames()
	{
		Application.OpenURL(this.urlMoreGames);
	}

	public void btnPolicy()
	{
		Application.OpenURL(this.urlPolicy);
	}

	public void btnChoose(int num)
	{
		this.clickSnd.Play();
		this.chooseItem = num;

		this.changeScreen(this.gameCanvasGroup, this.chooseCanvasGroup, 1);
		
		// Each gun choice starts in build mode with the 2D view, and the fire and grenade modes
		// turned off.
		this.isFireMode.Value = false;
		
		this.game.bgImage.sprite = this.game.bgSpriteList[1];
		
		this.game.fireMode.show2DMode();
		this.game.fireMode.is3DMode.Value = false;
		
		this.game.buildMode.gameObject.SetActive(true);
		this.game.fireMode.gameObject.SetActive(false);
		this.game.grenadeMode.gameObject.SetActive(false);
		
		this.game.gunObj.SetActive(true);
		this.game.bombObj.SetActive(false);

	}

	public void btnChooseBomb(int num)
	{

		this.clickSnd.Play();
		this.chooseItemBomb = num;

		// num must be a valid index into openItemList. An open bomb goes straight to the game
		// screen in grenade mode.
		if (this.game.openItemList[num] == true)
		{
			this.changeScreen(this.gameCanvasGroup, this.chooseCanvasGroup, 1);
			
			this.game.bgImage.sprite = this.game.bgSpriteList[2];
			
			this.game.buildMode.gameObject.SetActive(false);
			this.game.fireMode.gameObject.SetActive(false);
			this.game.grenadeMode.gameObject.SetActive(true);
			
			this.game.gunObj.SetActive(false);
			this.game.bombObj.SetActive(true);
		}
		else
		{
			this.adsDisposible.Clear();
			// The first result the popup emits hides the popup, saves "item" plus the bomb index
			// as 1 in PlayerPrefs, marks the item open and refreshes the lock icons. Take(1) ends
			// the subscription after that result.
			this.game.rxPopup.getResult
				.Take(1)
					.Select(r => r == ShowResult.Finished)
					.Subscribe(r =>
					{
						this.game.rxPopup.gameObject.SetActive(false);
						
						PlayerPrefs.SetInt("item" + game.ui.chooseItemBomb, 1);
						this.game.openItemList[this.game.ui.chooseItemBomb] = true;
						this.showChoose();
					})
					.AddTo(this.adsDisposible);
			
			this.game.rxPopup.gameObject.SetActive(true);
		}
	}

	public void btnBack()
	{
		this.clickBackSnd.Play();
		// Returns from the game screen to the menu, not to the choice screen, and turns off all
		// three mode objects.
		this.changeScreen(this.menuCanvasGroup, this.gameCanvasGroup, 1);
		this.game.buildMode.gameObject.SetActive(false);
		this.game.bgImage.sprite = this.game.bgSpriteList[0];
		this.game.fireMode.gameObject.SetActive(false);
		this.game.grenadeMode.gameObject.SetActive(false);
	}

	public void btnBack2()
	{
		this.clickBackSnd.Play();
		this.changeScreen(this.menuCanvasGroup, this.chooseCanvasGroup, 1);
	}

	/// <summary>
	/// Mode 0 swaps the screens instantly. Mode 1 fades show in from alpha 0 over 0.3 s and fades
	/// hide out over 0.15 s, deactivating hide only when its tween completes. Any other mode
	/// changes nothing after the SceneLoading call.
	/// </summary>
	public void changeScreen(CanvasGroup show, CanvasGroup hide, int mode=0)
	{
		AdmobController.Instance.SceneLoading();
		switch (mode)
		{
			case 0:
				hide.alpha = 0;
				show.alpha = 1;
				hide.gameObject.SetActive(false);
				show.gameObject.SetActive(true);
				break;
			case 1:
				show.alpha = 0;
				show.gameObject.SetActive(true);
			    
				show.DOFade(1, 0.3f);
			    
				hide.DOFade(0, 0.15f).OnComplete(() =>
				                                 {
				                                 	hide.gameObject.SetActive(false);
				                                 });
				break;
		}
	}

	public void showChoose()
	{
		// lockBtnList needs at least as many entries as openItemList. Child 0 of each button is
		// shown for a locked item and hidden for an open one.
		for (int i = 0; i < game.openItemList.Count; i++)
		{
			lockBtnList[i].transform.GetChild(0).gameObject.SetActive(!game.openItemList[i]);
		}
	}

	public void btnSound()
	{
		this.clickSnd.Play();
		Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
	}

	public void btnVibro()
	{
		this.clickSnd.Play();
		Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
	}
	
	public void btnChangeMode()
	{
		
		AdmobController.Instance.SceneLoading();
		
		this.clickSnd.Play();
		
		this.isFireMode.Value = !this.isFireMode.Value;
		
		// Swaps build and fire mode: fire copies build's state, then build takes the opposite of
		// fire's new state. For example, build on and fire off become fire on and build off. Each
		// switch also resets fire mode to the 2D view with the light off.
		this.game.fireMode.gameObject.SetActive(this.game.buildMode.gameObject.activeSelf);
		this.game.buildMode.gameObject.SetActive(!this.game.fireMode.gameObject.activeSelf);
		this.game.grenadeMode.gameObject.SetActive(false);
		
		this.game.fireMode.show2DMode();
		this.game.fireMode.is3DMode.Value = false;
		this.game.fireMode.isLight.Value = false;
	}

	public void btnShare()
	{
		var link = "#seltemex https://share.example/app";
		// Builds the file name from the time in milliseconds with the decimal point removed. For
		// example, 12.3456 s gives 12345.6, so the name is img_123456.
		var fileName = "img_" + (Time.time * 1000).ToString().Replace(".", string.Empty);
		var text = LanguageController.GetString("share") + " " + LanguageController.GetString("app_name")+ " " + link;
		
		// The game screen is hidden during the share call and made visible again two frames later
		// by the timer.
		this.gameCanvasGroup.alpha = 0;
		GetComponent<Share>().OnShareTextWithImage(text, fileName);
		
		Observable.TimerFrame(2).Subscribe(_ =>
		                                   {
			this.gameCanvasGroup.alpha = 1;
		});	
	}
	

	void Update ()
	{
		// Escape quits from the menu, closes the popup if it is open, and otherwise steps back
		// from the choice or game screen. The alpha == 1 checks ignore Escape while a screen is
		// still fading in.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (this.menuCanvasGroup.gameObject.activeSelf)
				Application.Quit();

			if (this.game.rxPopup.gameObject.activeSelf)
			{
				this.game.rxPopup.gameObject.SetActive(false);
			}
			else
			{
				if (this.chooseCanvasGroup.gameObject.activeSelf && this.chooseCanvasGroup.alpha == 1)
				{
					this.btnBack2();
				}

				if (this.gameCanvasGroup.gameObject.activeSelf && this.gameCanvasGroup.alpha == 1)
				{
					this.btnBack();
				}
			}
		}
	}
}
