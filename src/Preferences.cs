/*
 * Holds static reactive sound and vibration toggles backed by PlayerPrefs. When each one is
 * subscribed, it loads its saved int; a missing key reads as 1, which means on. Skip(1) drops the
 * value the property replays at subscribe time, so only later changes are written back, as 1 or 0.
 */
using System;
using UnityEngine;
using UniRx;


public class Preferences
{
	public static BoolReactiveProperty soundEnabled;
	public static BoolReactiveProperty vibrationEnabled;
	
	static Preferences()
	{
		soundEnabled = new BoolReactiveProperty(true);
		soundEnabled.Skip(1).DoOnSubscribe(() =>
		                                   {
			soundEnabled.Value = (PlayerPrefs.GetInt("SoundEnabled", 1) > 0);
		}).Select(b => b ? 1 : 0).Subscribe(i => PlayerPrefs.SetInt("SoundEnabled", i));

		vibrationEnabled = new BoolReactiveProperty(true);
		vibrationEnabled.Skip(1).DoOnSubscribe(() =>
		                                   {
			vibrationEnabled.Value = (PlayerPrefs.GetInt("VibrationEnabled", 1) > 0);
		}).Select(b => b ? 1 : 0).Subscribe(i => PlayerPrefs.SetInt("VibrationEnabled", i));
	}
	
}
