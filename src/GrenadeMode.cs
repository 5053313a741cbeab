/*
 * Runs the grenade screen while its GameObject is enabled. OnEnable shows only the bomb picked in
 * the UI and hides the weapons. It then wires the sound and vibration preferences and the four
 * buttons into one CompositeDisposable. Pressing explode plays the launch sound, moves the pin and
 * starts a countdown tween that calls Explosion when it ends. Restart and back reset the bomb by
 * toggling its object off and on. OnDisable drops the subscriptions, kills tweens tagged with
 * this, stops all AudioSources and hides every bomb.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

//режим гранаты
public class GrenadeMode : MonoBehaviour
{
    public Game game;
    
    [Header("UI")]
    public Button explBtn;
    public Button restartBtn;
    public Button soundBtn;
    public Button vibroBtn;

    [Header("Ресурсы")] 
    public List<Sprite> soundSprite;
    public List<Sprite> vibroSprite;

    public List<Bomb> bombList;

    private CompositeDisposable dis;
    /// <summary>
    /// Index into bombList captured at enable from the UI's choice; it must be in range for
    /// bombList.
    /// </summary>
    private int num;
    
    void OnEnable() {
        dis = new CompositeDisposable();
        num = game.ui.chooseItemBomb;
        
        explBtn.gameObject.SetActive(true);
        foreach (var weapon in game.weaponList) {
           weapon.transform.parent.gameObject.SetActive(false);
        }
        foreach (var bomb in bombList) {
            bomb.gameObject.SetActive(false);
        }
        bombList[num].gameObject.SetActive(true);

        // подпишемся на изменение состояния переменной
        Preferences.soundEnabled
            .Subscribe(b =>
            {
                // Sprite index 1 means on and 0 means off, so both sprite lists need two entries.
                // UniRx reactive properties emit their current value on subscribe, so the icon and
                // the volumes match the saved state as soon as the screen opens.
                soundBtn.image.sprite = soundSprite[b ? 1 : 0];
                // Affects only the AudioSources that exist when the value changes.
                foreach (var snd in FindObjectsOfType<AudioSource>())
                {
                    snd.volume = (b ? 1 : 0);
                }
            })
            .AddTo(dis);
        
        Preferences.vibrationEnabled
            .Subscribe(b =>
            {
                vibroBtn.image.sprite = vibroSprite[b ? 1 : 0];
                
            })
            .AddTo(dis);
        
        explBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                explBtn.gameObject.SetActive(false);
                var duration = 1f;
                bombList[num].launchSnd.Play();
                // SetRelative moves the pin by (-20, 10) from where it is now over one second.
                // SetId(this) lets DOTween.Kill(this) cancel it.
                bombList[num].chekaTrans.DOLocalMove(new Vector3(-20, 10), duration).SetRelative().SetId(this);
                // The empty per-step callback makes this float tween a plain timer of
                // timeExplosion seconds. Its OnComplete triggers the explosion, and it carries the
                // same id so it can be cancelled.
                DOVirtual.Float(0, 1, bombList[num].timeExplosion, x =>
                {
                    
                }).SetId(this).OnComplete(() =>
                {
                    bombList[num].Explosion();
                });
                
                
            })
            .AddTo(dis);
        
        restartBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                DOTween.Kill(this);   //отмена выдергивания чеки и отсчета до взрыва
                // Deactivating and reactivating the bomb runs its OnDisable and OnEnable, putting
                // it back in its starting state.
                bombList[num].gameObject.SetActive(false);
                bombList[num].gameObject.SetActive(true);
                explBtn.gameObject.SetActive(true);
                foreach (var snd in FindObjectsOfType<AudioSource>())
                {
                    snd.Stop();
                }
            })
            .AddTo(dis);
        
        soundBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                foreach (var snd in FindObjectsOfType<AudioSource>())
                {
                    snd.volume = (Preferences.vibrationEnabled.Value ? 1 : 0);
                }
                // Flipping the value fires the soundEnabled subscription above, which swaps the
                // icon and sets every volume.
                Preferences.soundEnabled.Value = !Preferences.soundEnabled.Value;
            })
            .AddTo(dis);
        
        vibroBtn.OnClickAsObservable()
            .Subscribe(_ =>
            {
                Preferences.vibrationEnabled.Value = !Preferences.vibrationEnabled.Value;
            })
            .AddTo(dis);
    }
    
    void OnDisable() {
        dis.Clear();
        DOTween.Kill(this);   //отмена отсчета до взрыва
        foreach (var snd in FindObjectsOfType<AudioSource>())
        {
            snd.Stop();
        }
        foreach (var bomb in bombList)
        {
            // Null entries in the list are skipped.
            if(bomb != null)
                bomb.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets the bomb the same way restart does, plays the back click and switches the canvases.
    /// It then disables this object, which runs OnDisable, and restores background sprite 0.
    /// </summary>
    public void btnBack() {
        bombList[num].gameObject.SetActive(false);
        bombList[num].gameObject.SetActive(true);
        explBtn.gameObject.SetActive(true);
        game.ui.clickBackSnd.Play();
        game.ui.changeScreen(game.ui.menuCanvasGroup, game.ui.gameCanvasGroup);
        game.grenadeMode.gameObject.SetActive(false);
        game.bgImage.sprite = game.bgSpriteList[0];
    }
}
