/*
 * Popup that offers a rewarded video to unlock an item. init swaps in Russian text when the system
 * language is Russian, and the close button only hides the object. The ad's result is pushed into
 * getResult, which UI subscribes to when a locked bomb is chosen.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UniRx;

public class RxPopup : MonoBehaviour
{
    public ISubject<ShowResult> getResult = new Subject<ShowResult>();
    public Text messageText;
    public Text yesText;

    public void init()
    {
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            this.messageText.text = "Открыть новый элемент за просмотр рекламы?";
            this.yesText.text = "Да";
        }
    }

    public void OnClosePopupButton()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the rewarded video and passes its result into getResult.
    /// </summary>
    public void OnYesButton()
    {
        Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = result => getResult.OnNext(result) });
    }
}
