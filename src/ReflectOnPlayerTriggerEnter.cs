/*
 * Relays OnPlayerTriggerEnter by SendMessage to the receiver object if one is set, and to the
 * parent transform if receiver_parent is true; both can fire.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class ReflectOnPlayerTriggerEnter : MonoBehaviour
{
	public GameObject receiver;
	public bool receiver_parent;

	public virtual void OnPlayerTriggerEnter ( ){
		if ( receiver ){
			receiver.SendMessage ( "OnPlayerTriggerEnter" );
		}
		if ( receiver_parent ){
			transform.parent.SendMessage ( "OnPlayerTriggerEnter" );
		}
	}

	public virtual void Main ( ){
	}
}
