/*
 * Weapon customisation screen. On enable it loads or creates per-weapon save data and shows the
 * chosen weapon with its saved parts. The player picks a category, then a part, and the matching
 * child objects on the weapon model are switched on or off. Choices are written into dataSave at
 * index weaponNum, which must line up with game.weaponList, and are saved to PlayerPrefs on
 * disable. Clicking a locked part opens an ad popup, and its result unlocks the part and rebuilds
 * the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UniRx;
using System;

[System.Serializable]
public class DataSave
{
	public List<DataWeapon> weaponDataList;
}

[System.Serializable]
public class DataWeapon
{
	public string optics;
	public string accessory;
	public string underbarrel;
	public string barrel;
	public List<string> lockPart;

	public DataWeapon(string optics, string accessory, string underbarrel, string barrel, List<string> lockPart)
	{
		this.optics = optics;
		this.accessory = accessory;
		this.underbarrel = underbarrel;
		this.barrel = barrel;
		this.lockPart = lockPart;
	}
}




public class BuildMode : MonoBehaviour
{
	public Game game;
	[Header("UI")]
	public Transform categoryPadTrans;
	public List<GameObject> categoryObjList;

	public Transform partPadTrans;
	public Transform partContentPadTrans;
	
	public Button soundBtn;
	public Button vibroBtn;
	
	[Header("Ресурсы")]
	public List<Sprite> dopSpriteItem;
	public List<Sprite> soundSprite;
	public List<Sprite> vibroSprite;

	[Header("Префабы")]
	public GameObject itemPrefab;

	[Header("Настройки")]
	public List<Weapon.SetPart> startSetPartList;
	public List<string> prefixStringList;

	[Header("Параметры")]
	public List<Weapon.SetPart> setPartList;
	public List<Item> itemList;

	public int chooseCategory;
	
	public DataSave dataSave;
	
	int weaponNum;
	Weapon weapon;
	/// <summary>
	/// Holds the pending ad-result subscription. It is cleared before each new popup and on
	/// disable, so only one unlock callback can be waiting.
	/// </summary>
	CompositeDisposable adsDisposible;

	void OnEnable()
	{
		adsDisposible = new CompositeDisposable();

		// Falls back to a freshly built save when no "data" key exists yet.
		dataSave = (PlayerPrefs.HasKey("data")) ? LoadProgress() : FirstLaunchProgress();
		
		// StartSet runs after a short delay rather than here, so weaponNum is read from
		// game.ui.chooseItem at that later moment.
		Invoke("StartSet", 0.01f);
		
		// grenade disable
		foreach (Bomb item in game.grenadeMode.bombList)
		{
			item.gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		SaveProgress(dataSave);
		adsDisposible.Clear();
	}

	void StartSet()
	{
		// weaponNum indexes both game.weaponList and dataSave.weaponDataList.
		weaponNum = game.ui.chooseItem;
		weapon = game.weaponList[weaponNum];

		// Category buttons 0 to 3 map to scopes, accessories, underbarrel and barrel, the same
		// numbering used by chooseCategory. A category with no parts is hidden.
		categoryObjList[0].SetActive(weapon.scopesList.Count != 0);
		categoryObjList[1].SetActive(weapon.accessoriesList.Count != 0);
		categoryObjList[2].SetActive(weapon.underbarrelList.Count != 0);
		categoryObjList[3].SetActive(weapon.barrelList.Count != 0);

		// A loaded save with an empty list is replaced by a fresh default save.
		if (dataSave.weaponDataList.Count == 0)
		{
			dataSave = FirstLaunchProgress();
		}

		ShowProgress();
		
		categoryPadTrans.gameObject.SetActive(true);
		partPadTrans.gameObject.SetActive(false);

		// Hides every weapon's parent object, then shows only the chosen one again.
		foreach (Weapon item in game.weaponList)
		{
			item.transform.parent.gameObject.SetActive(false);
		}

		weapon.transform.parent.gameObject.SetActive(true);
		

		// Mag
		if (weapon.magTrans)
		{
			weapon.magTrans.localPosition = weapon.startMagPosition;
		}

		
	}

	void Start()
	{
		Preferences.soundEnabled.Subscribe(b =>
		{
			soundBtn.image.sprite = soundSprite[(b) ? 1 : 0];
			// Only the AudioSources that exist when the value changes are muted or restored. Ones
			// created later are not touched by this handler.
			AudioSource[] ss = FindObjectsOfType<AudioSource>();
			foreach (var item in ss) {
				item.volume = (b) ? 1f : 0f;
			}
		})
		.AddTo(this);

		Preferences.vibrationEnabled.Subscribe(b =>
		{
			vibroBtn.image.sprite = vibroSprite[(b) ? 1 : 0];
		})
		.AddTo(this);
	}

	public void categoryBtn(int num)
	{
		game.ui.clickSnd.Play();
		chooseCategory = num;
		// setPartList ends up referencing the weapon's own list for the chosen category, not a
		// copy.
		setPartList = new List<Weapon.SetPart>();
		if (num == 0) setPartList = weapon.scopesList;
		if (num == 1) setPartList = weapon.accessoriesList;
		if (num == 2) setPartList = weapon.underbarrelList;
		if (num == 3) setPartList = weapon.barrelList;

		creatItem();

		// Marks the currently saved part of this category with the selected sprite. mod_stock
		// never gets a marker.
		if (num == 0) selectedItemSprite(dataSave.weaponDataList[weaponNum].optics, 1);
		if (num == 1) selectedItemSprite(dataSave.weaponDataList[weaponNum].accessory, 1);
		if (num == 2) selectedItemSprite(dataSave.weaponDataList[weaponNum].underbarrel, 1);
		if (num == 3) selectedItemSprite(dataSave.weaponDataList[weaponNum].barrel, 1);

		categoryPadTrans.gameObject.SetActive(false);
		partPadTrans.gameObject.SetActive(true);
	}

	public void creatItem()
	{
		// Destroys the previous buttons, so each call rebuilds the list from scratch.
		foreach (Item item in itemList)
		{
			Destroy(item.gameObject);
		}
		itemList.Clear();

		// стандарт
		for (int i = 0; i < startSetPartList.Count; i++)
		{
			// Fixed entries come first. Entry 0 becomes the back button and entry 1 resets the
			// current category to mod_stock. Any further entries only show an icon and label.
			GameObject itemObj = Instantiate(itemPrefab);
			itemObj.transform.SetParent(partContentPadTrans);
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.name = "Item_" + i;
			Item item = itemObj.GetComponent<Item>();
			item.itemBtn.image.sprite = game.db.partDictinary[startSetPartList[i].namePart].sprite;
			item.text.text = game.db.partDictinary[startSetPartList[i].namePart].name;

			if (i == 0)
			{
				item.itemBtn.OnClickAsObservable()
				.Subscribe(_ =>
				{
					categoryPadTrans.gameObject.SetActive(true);
					partPadTrans.gameObject.SetActive(false);
					game.ui.clickBackSnd.Play();
				})
				.AddTo(item);

				// Setting Item.name renames the GameObject. selectedItemSprite finds buttons by
				// this name, so for part buttons it must equal the part's enum name.
				item.name = "mod_back";
			}


			if (i == 1)
			{
				item.itemBtn.OnClickAsObservable()
				.Subscribe(_ =>
				{
					// Hides every part of the open category without showing a replacement, then
					// records mod_stock for that category.
					hideParts();
					if (chooseCategory == 0) dataSave.weaponDataList[weaponNum].optics = "mod_stock";
					if (chooseCategory == 1) dataSave.weaponDataList[weaponNum].accessory = "mod_stock";
					if (chooseCategory == 2) dataSave.weaponDataList[weaponNum].underbarrel = "mod_stock";
					if (chooseCategory == 3) dataSave.weaponDataList[weaponNum].barrel = "mod_stock";
					game.ui.clickPartSnd.Play();
				})
				.AddTo(item);

				item.name = "mod_stock";
			}

			item.dopImage.enabled = false;
			itemList.Add(item);
		}

		// список
		for (int i = 0; i < setPartList.Count; i++)
		{
			GameObject itemObj = Instantiate(itemPrefab);
			itemObj.transform.SetParent(partContentPadTrans);
			itemObj.transform.localScale = Vector3.one;
			itemObj.transform.localPosition = Vector3.zero;
			itemObj.name = "Item_" + i;
			Item item = itemObj.GetComponent<Item>();
			item.itemBtn.image.sprite = game.db.partDictinary[setPartList[i].namePart].sprite;
			item.text.text = game.db.partDictinary[setPartList[i].namePart].name;
			item.name = setPartList[i].namePart.ToString();
			itemList.Add(item);

			// Copies the loop index so each click handler keeps its own part rather than the final
			// value of i.
			int ii = i;
			item.itemBtn.OnClickAsObservable()
			.Subscribe(_ =>
			{
				// The part is usable when it is not flagged isLock, or when its name is no longer
				// in this weapon's lockPart list.
				if (!setPartList[ii].isLock || !dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[ii].namePart.ToString())))
				{
					// Only one part per category is shown. All are hidden first, then the clicked
					// one is enabled and marked with sprite 1.
					hideParts();
					setupPart(setPartList[ii].namePart, true);
					item.dopImage.enabled = true;
					item.dopImage.sprite = dopSpriteItem[1];

					if (chooseCategory == 0) dataSave.weaponDataList[weaponNum].optics = setPartList[ii].namePart.ToString();
					if (chooseCategory == 1) dataSave.weaponDataList[weaponNum].accessory = setPartList[ii].namePart.ToString();
					if (chooseCategory == 2) dataSave.weaponDataList[weaponNum].underbarrel = setPartList[ii].namePart.ToString();
					if (chooseCategory == 3) dataSave.weaponDataList[weaponNum].barrel = setPartList[ii].namePart.ToString();
					game.ui.clickPartSnd.Play();
				}
				else
				{
					// реклама
					adsDisposible.Clear();
					// Waits for the first popup result only. When it arrives, the popup is hidden,
					// the part's name is removed from lockPart, and categoryBtn rebuilds the list
					// so the button becomes usable.
					game.rxPopup.getResult
					.Take(1)
					.Select(r => r == UnityEngine.Advertisements.ShowResult.Finished)
					.Subscribe(r =>
					{
						game.rxPopup.gameObject.SetActive(false);
						dataSave.weaponDataList[weaponNum].lockPart.Remove(setPartList[ii].namePart.ToString());
						categoryBtn(chooseCategory);
					})
					.AddTo(adsDisposible);

					// всплывашка
					game.ui.clickSnd.Play();
				game.rxPopup.gameObject.SetActive(true);
				}
			})
			.AddTo(item);

			item.dopImage.enabled = false;


			// Parts that are still locked get the sprite 0 marker, which hideParts leaves visible.
			if (setPartList[i].isLock && dataSave.weaponDataList[weaponNum].lockPart.Any(x => x.Equals(setPartList[i].namePart.ToString())))
			{
				selectedItemSprite(setPartList[i].namePart.ToString(), 0);
			}
		}
	}

	public void setupPart(DataBase.partWeapon part, bool isActive = true)
	{
		string s = part.ToString();
		// Transform.Find with a plain name searches direct children only, so part objects must sit
		// directly under the weapon transform.
		Transform t = weapon.transform.Find(s);
		if (t)
		{
			t.gameObject.SetActive(isActive);
		}

		for (int i = 0; i < prefixStringList.Count; i++)
		{
			// Also toggles variant children named as the part name followed by each
			// prefixStringList entry. For example, part mod_laser_1 with entry X gives
			// mod_laser_1X.
			Transform t1 = weapon.transform.Find(s + prefixStringList[i]);
			if (t1)
			{
				t1.gameObject.SetActive(isActive);
			}
		}
	}

	/// <summary>
	/// Выбор UI
	/// </summary>
	/// <param name="name">Имя детали</param>
	/// <param name="mode">-1 скрывается -> 0 1 вид спрайта</param>
	void selectedItemSprite(string name, int mode = -1)
	{
		if (itemList.Count == 0) return;
		Item item = itemList.FirstOrDefault(x => x.name.Equals(name));
		if (!item) return;

		// Mode -1 disables the marker, and Clamp maps it to index 0 so the sprite lookup stays in
		// range. Mode 0 is used for locked parts and 1 for the selected one.
		item.dopImage.enabled = (mode >= 0 && name != "mod_stock");
		item.dopImage.sprite = dopSpriteItem[Mathf.Clamp(mode, 0, 1)];
	}


	public void hideParts()
	{
		foreach (Item item in itemList)
		{
			// Markers showing sprite 0 stay on, so locked parts remain marked.
			if (item.dopImage.sprite != dopSpriteItem[0]) item.dopImage.enabled = false;
		}

		for (int i = 0; i < setPartList.Count; i++)
		{
			setupPart(setPartList[i].namePart, false);
		}
	}

	public void hideAllParts()
	{
		foreach (Item item in itemList)
		{
			if (item.dopImage.sprite != dopSpriteItem[0]) item.dopImage.enabled = false;
		}

		// Unlike hideParts, this covers all four categories, not only the open one.
		for (int i = 0; i < weapon.scopesList.Count; i++)
		{
			setupPart(weapon.scopesList[i].namePart, false);
		}
		for (int i = 0; i < weapon.accessoriesList.Count; i++)
		{
			setupPart(weapon.accessoriesList[i].namePart, false);
		}
		for (int i = 0; i < weapon.underbarrelList.Count; i++)
		{
			setupPart(weapon.underbarrelList[i].namePart, false);
		}
		for (int i = 0; i < weapon.barrelList.Count; i++)
		{
			setupPart(weapon.barrelList[i].namePart, false);
		}
	}

	public void ShowProgress()
	{
		hideAllParts();
		// Enum.Parse throws if a saved string is not a partWeapon name. mod_stock parses fine and
		// only toggles a child of that name if one exists.
		setupPart(stringToPart(dataSave.weaponDataList[weaponNum].optics));
		setupPart(stringToPart(dataSave.weaponDataList[weaponNum].accessory));
		setupPart(stringToPart(dataSave.weaponDataList[weaponNum].underbarrel));
		setupPart(stringToPart(dataSave.weaponDataList[weaponNum].barrel));
	}

	public DataSave FirstLaunchProgress()
	{
		DataSave ds = new DataSave();
		ds.weaponDataList = new List<DataWeapon>();

		// Every locked part starts in lockPart and every slot starts as mod_stock. The result is
		// saved at once, so the next enable loads it.
		for (int i = 0; i < game.weaponList.Count; i++)
		{
			List<string> lockPartList = new List<string>();

			foreach (var item in game.weaponList[i].scopesList)
			{
				if (item.isLock) lockPartList.Add(item.namePart.ToString());
			}
			foreach (var item in game.weaponList[i].accessoriesList)
			{
				if (item.isLock) lockPartList.Add(item.namePart.ToString());
			}
			foreach (var item in game.weaponList[i].underbarrelList)
			{
				if (item.isLock) lockPartList.Add(item.namePart.ToString());
			}
			foreach (var item in game.weaponList[i].barrelList)
			{
				if (item.isLock) lockPartList.Add(item.namePart.ToString());
			}

			ds.weaponDataList.Add(new DataWeapon("mod_stock", "mod_stock", "mod_stock", "mod_stock", lockPartList));
		}


		PlayerPrefsSerializer.Save("data", ds);
		return ds;
	}

	public DataSave LoadProgress()
	{
		return (DataSave)PlayerPrefsSerializer.Load("data");
	}

	public void SaveProgress(DataSave ds)
	{
		PlayerPrefsSerializer.Save("data", ds);
	}

	public DataBase.partWeapon stringToPart(string nm)
	{
		// Converts a saved name back to the enum. The lookup is by name, so renaming an enum
		// member makes old saves unparsable.
		return (DataBase.partWeapon)Enum.Parse(typeof(DataBase.partWeapon), nm);
	}
}
