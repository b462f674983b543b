/*
 * Passes each OnDamage amount straight on to the BulletEx receiver, with no check that it is set.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ReflectOnDamageBulletEx : MonoBehaviour
{
	public BulletEx receiver;

	public virtual void OnDamage ( float _damage  ){
		receiver.OnDamage ( _damage );
	}

	public virtual void Main ( ){
	}
}
