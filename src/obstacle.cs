/*
 * Holds a health-cost value and a collided flag cleared on Start; its destroy and trigger handlers
 * do nothing.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class obstacle : MonoBehaviour
{
	public float take_health = 50f;

	private bool collided;

	public virtual void Start()
	{
		collided = false;
	}

	public virtual void OnDestroyMy()
	{
	}

	public virtual void OnTriggerEnter(Collider other)
	{
	}

	public virtual void Main()
	{
	}
}
