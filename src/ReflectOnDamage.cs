/*
 * Passes each OnDamage amount to the receiver, but only while the receiver is set and its object
 * is active.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ReflectOnDamage : MonoBehaviour
{
	public destroyable receiver;

	public virtual void OnDamage ( float _damage  ){
		if ( receiver && receiver.gameObject.active ){
			receiver.OnDamage ( _damage );
		}
	}

	public virtual void Main ( ){
	}
}
