/*
 * Holds one weapon's moving parts, sounds and attachment slots. Inspector fields give the end
 * poses, and init records the start pose of each assigned part plus the recoil start taken from
 * the parent, so animations can move between the two poses. init must run before any start field
 * is read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class Weapon : MonoBehaviour
{
	[Header("Настройки")]
	public int ammo;

	[Header("Магазин")]
	public Transform magTrans;
	[HideInInspector] public Vector3 startMagPosition;
	public Vector3 endMagPosition;

	[Header("Затвор")]
	public Transform sliderTrans;
	[HideInInspector] public Vector3 startSliderPosition;
	public Vector3 endSliderPosition;

	[Header("Выстрел")]
	public Vector3 endRecoilPosition;
	public Vector3 endRecoilAngle;
	[HideInInspector] public Vector3 startRecoilPosition;
	[HideInInspector] public Vector3 startRecoilAngle;

	public Transform triggerTrans;
	[HideInInspector] public Vector3 startTriggerPosition;
	public Vector3 endTriggerPosition;
	[HideInInspector] public Vector3 startTriggerAngle;
	public Vector3 endTriggerAngle;

	public Transform pumpTrans;
	[HideInInspector] public Vector3 startPumpPosition;
	public Vector3 endPumpPosition;

	public Transform boltTrans;
	[HideInInspector] public Vector3 startBoltPosition;
	public Vector3 endBoltPosition;

	public Transform bulletPlaceTrans;

	public ParticleSystem particle;

	[Header("Звуки")]
	public List<AudioSource> shotSndList;
	public List<AudioSource> shotSilenceSndList;
	public List<AudioSource> insertSndList;
	public AudioSource maginSnd;
	public AudioSource magoutSnd;
	public AudioSource sliderSnd;
	public AudioSource reloadSnd;
	public AudioSource pumpSnd;

	[Header("Компоненты оружия")]
	public List<SetPart> scopesList;
	public List<SetPart> accessoriesList;
	public List<SetPart> underbarrelList;
	public List<SetPart> barrelList;

	public float timeShot = 0.1f;

	public void init()
	{
		// Each part is optional; an unassigned transform is skipped, and its start fields stay at
		// Vector3.zero.
		if (this.magTrans)
		{
			this.startMagPosition = this.magTrans.localPosition;
		}

		if (this.sliderTrans)
		{
			this.startSliderPosition = this.sliderTrans.localPosition;
		}

		if (this.triggerTrans)
		{
			this.startTriggerPosition = this.triggerTrans.localPosition;
			// The trigger is the only child part whose start rotation is recorded, stored as Euler
			// angles.
			this.startTriggerAngle = this.triggerTrans.localRotation.eulerAngles;
		}

		if (this.pumpTrans)
		{
			this.startPumpPosition = this.pumpTrans.localPosition;
		}

		if (this.boltTrans)
		{
			this.startBoltPosition = this.boltTrans.localPosition;
		}

		// Recoil moves the parent transform, so the weapon must have a parent when init runs.
		this.startRecoilPosition = this.transform.parent.transform.localPosition;
		this.startRecoilAngle = this.transform.parent.transform.localRotation.eulerAngles;
	}

	/// <summary>
	/// One attachment slot: whether it is locked, and which DataBase.partWeapon value it refers to.
	/// </summary>
	[Serializable]
	public class SetPart
	{
		public bool isLock;
		public DataBase.partWeapon namePart;
	}

}
