/*
 * Wraps the UnityAndroidExtras singleton so scene objects can show toasts and one- or two-button
 * alerts, and it logs which alert button was pressed. The click handlers attach in OnEnable and
 * detach in OnDisable, so a disabled object receives no clicks. Start calls Init on the singleton
 * before the show methods are used.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour 
{
	void OnEnable()
	{
		UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
	}

	void OnDisable()
	{
		UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
		UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
		
	}

	void Start () 
	{
		UnityAndroidExtras.instance.Init();
	}

	void Update () 
	{

	}

	public void showToast(string text)
	{
		UnityAndroidExtras.instance.makeToast(text, 1);
	}

	public void showAlertDialog(string alertText, string okText)
	{
		UnityAndroidExtras.instance.alert(alertText, okText);
	}
	
	public void showAlertDialog(string alertText, string okText, string cancelText)
	{
		UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
	}

	public void onAlertButtonClicked()
	{
		Debug.Log("positive clicked");
	}
	public void onAlertNegativeButtonClicked()
	{
		Debug.Log("negative clicked");
	}
}
