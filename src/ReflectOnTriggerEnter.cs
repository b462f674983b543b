/*
 * Relays OnTriggerEnter, with the colliding Collider, to the receiver object by SendMessage
 * whenever a receiver is set.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ReflectOnTriggerEnter : MonoBehaviour
{
	public GameObject receiver;

	public virtual void OnTriggerEnter ( Collider other  ){
		if ( receiver ){
			receiver.SendMessage ( "OnTriggerEnter", other );
		}
	}

	public virtual void Main ( ){
	}
}
