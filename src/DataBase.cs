/*
 * Lookup table from each partWeapon value to the sprite and display name shown on the build
 * screen. init must run before partDictinary is read. BuildMode indexes it with each part's enum
 * value. The enum's names double as sprite resource names, as child object names on weapon models,
 * and as the strings stored in save data.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;

public class DataBase : MonoBehaviour
{
	[System.Serializable]
	public class Part
	{
		public Sprite sprite;
		public string name;
		public Part(Sprite sprite, string name)
		{
			this.sprite = sprite;
			this.name = name;
		}
	}

	/// <summary>
	/// Member names matter more than order. ToString results are saved, parsed back with Enum.Parse
	/// and matched to child objects, so renaming a member breaks saved choices and model lookups.
	/// </summary>
	public enum partWeapon
	{
		mod_back,
		mod_stock,

		mod_barrel_1,
		mod_barrel_2,
		mod_barrel_3,
		mod_barrel_4,
		mod_barrel_5,
		mod_barrel_6,
		mod_barrel_7,
		mod_barrel_8,
		mod_barrel_9,

		mod_silencer_1,
		mod_silencer_2,
		mod_silencer_3,
		mod_silencer_4,
		mod_silencer_5,

		mod_grip_1,
		mod_grip_2,
		mod_grip_3,

		mod_launcher_1,

		mod_laser_1,
		mod_laser_2,
		mod_laser_3,
		mod_laser_4,

		mod_flashlaser_1,
		mod_flashlaser_2,

		mod_flashlight_1,
		mod_flashlight_2,

		mod_scope_1,
		mod_scope_2,
		mod_scope_3,
		mod_scope_4,
		mod_scope_5,
		mod_scope_6,
		mod_scope_7,
	}

	/// <summary>
	/// Filled only by init and null until then.
	/// </summary>
	public Dictionary<partWeapon, Part> partDictinary;

	public void init()
	{
		// A new dictionary is built on each call, so calling init again reloads all sprites.
		partDictinary = new Dictionary<partWeapon, Part>();

		// Dictionary.Add throws on a repeated key, so each enum value may be listed only once.
		// Resources.Load returns null when no sprite of that name is found, which leaves the entry
		// without an icon.
		partDictinary.Add(partWeapon.mod_back, new Part(Resources.Load<Sprite>("mod_back"), "BACK")); // default

		// platform
		partDictinary.Add(partWeapon.mod_stock, new Part(Resources.Load<Sprite>("mod_stock"), "STOCK ITEM")); // default

		// barrel
		partDictinary.Add(partWeapon.mod_barrel_1, new Part(Resources.Load<Sprite>("mod_barrel_1"), "MUZZLE BRAKE MC-02"));
		// Sprite names match enum names one to one, so a new part needs a sprite of the same name
		// in a Resources folder.
		partDictinary.Add(partWeapon.mod_barrel_2, new Part(Resources.Load<Sprite>("mod_barrel_2"), "COMPENSATOR Z-38"));
		partDictinary.Add(partWeapon.mod_barrel_3, new Part(Resources.Load<Sprite>("mod_barrel_3"), "FLASH HIDER FH-11"));
		partDictinary.Add(partWeapon.mod_barrel_4, new Part(Resources.Load<Sprite>("mod_barrel_4"), "COMPENSATOR BC-04"));
		partDictinary.Add(partWeapon.mod_barrel_5, new Part(Resources.Load<Sprite>("mod_barrel_5"), "FLASH HIDER FH-23"));
		partDictinary.Add(partWeapon.mod_barrel_6, new Part(Resources.Load<Sprite>("mod_barrel_6"), "MUZZLE BRAKE BMB-13"));
		partDictinary.Add(partWeapon.mod_barrel_7, new Part(Resources.Load<Sprite>("mod_barrel_7"), "DUCK BUCK D-05"));
		partDictinary.Add(partWeapon.mod_barrel_8, new Part(Resources.Load<Sprite>("mod_barrel_8"), "FULL BUCK DF-14"));
		partDictinary.Add(partWeapon.mod_barrel_9, new Part(Resources.Load<Sprite>("mod_barrel_9"), "MOD BUCK BC-08"));

		// silencer
		partDictinary.Add(partWeapon.mod_silencer_1, new Part(Resources.Load<Sprite>("mod_silencer_1"), "SILENCER P-02"));
		partDictinary.Add(partWeapon.mod_silencer_2, new Part(Resources.Load<Sprite>("mod_silencer_2"), "SILENCER GZ-11"));
		partDictinary.Add(partWeapon.mod_silencer_3, new Part(Resources.Load<Sprite>("mod_silencer_3"), "SILENCER GZ-05"));
		partDictinary.Add(partWeapon.mod_silencer_4, new Part(Resources.Load<Sprite>("mod_silencer_4"), "SILENCER PF-06"));
		partDictinary.Add(partWeapon.mod_silencer_5, new Part(Resources.Load<Sprite>("mod_silencer_5"), "SILENCER G-08"));

		// handle
		partDictinary.Add(partWeapon.mod_grip_1, new Part(Resources.Load<Sprite>("mod_grip_1"), "VERTICAL GRIP Z-03"));
		// The label text is only shown on the button and does not have to match the enum name.
		partDictinary.Add(partWeapon.mod_grip_2, new Part(Resources.Load<Sprite>("mod_grip_2"), "ANGLED GRIP AZ-15"));
		partDictinary.Add(partWeapon.mod_grip_3, new Part(Resources.Load<Sprite>("mod_grip_3"), "POTATO GRIP G-09"));

		// launcher
		partDictinary.Add(partWeapon.mod_launcher_1, new Part(Resources.Load<Sprite>("mod_launcher_1"), "LAUNCHER G-260"));

		// lazer
		partDictinary.Add(partWeapon.mod_laser_1, new Part(Resources.Load<Sprite>("mod_laser_1"), "RED LASER GL-03"));
		partDictinary.Add(partWeapon.mod_laser_2, new Part(Resources.Load<Sprite>("mod_laser_2"), "GREEN LASER GL-07"));
		partDictinary.Add(partWeapon.mod_laser_3, new Part(Resources.Load<Sprite>("mod_laser_3"), "TRIBEAM LASER GL-05"));
		partDictinary.Add(partWeapon.mod_laser_4, new Part(Resources.Load<Sprite>("mod_laser_4"), "SIDE LASER GL-17"));

		// flash lazer
		partDictinary.Add(partWeapon.mod_flashlaser_1, new Part(Resources.Load<Sprite>("mod_flashlaser_1"), "TAC SYSTEM FL-02"));
		partDictinary.Add(partWeapon.mod_flashlaser_2, new Part(Resources.Load<Sprite>("mod_flashlaser_2"), "TAC SYSTEM FL-11"));

		// flashlight
		partDictinary.Add(partWeapon.mod_flashlight_1, new Part(Resources.Load<Sprite>("mod_flashlight_1"), "TAC LIGHT FL-06"));
		partDictinary.Add(partWeapon.mod_flashlight_2, new Part(Resources.Load<Sprite>("mod_flashlight_2"), "FLASH LIGHT FL-12"));

		// scope
		partDictinary.Add(partWeapon.mod_scope_1, new Part(Resources.Load<Sprite>("mod_scope_1"), "RING SCOPE JG-03"));
		partDictinary.Add(partWeapon.mod_scope_2, new Part(Resources.Load<Sprite>("mod_scope_2"), "SMALL RDS JG-05"));
		partDictinary.Add(partWeapon.mod_scope_3, new Part(Resources.Load<Sprite>("mod_scope_3"), "SMALL RDS JG-09"));
		partDictinary.Add(partWeapon.mod_scope_4, new Part(Resources.Load<Sprite>("mod_scope_4"), "REFLEX RDS MC-38"));
		partDictinary.Add(partWeapon.mod_scope_5, new Part(Resources.Load<Sprite>("mod_scope_5"), "HOLO RDS GH-17"));
		partDictinary.Add(partWeapon.mod_scope_6, new Part(Resources.Load<Sprite>("mod_scope_6"), "OPOG AG-03"));
		// Any enum value left out here causes a KeyNotFoundException when creatItem reads that
		// part's sprite.
		partDictinary.Add(partWeapon.mod_scope_7, new Part(Resources.Load<Sprite>("mod_scope_7"), "NIGHTY IR-28"));
	}
}
