/*
 * Adds three effect objects to the base weapon's spread fire. All three are hidden on enable and
 * when shooting is switched off. SpreadCannonFire runs the base attack alongside a coroutine that
 * steps the objects through warmup, firing and end states. That timeline splits the inherited
 * spread_rot_time into spread_warmup_time of warmup, followed by the firing state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WeaponsEx : weapons
{
	public GameObject on_spread_warmup;

	public GameObject on_spread_fire_start;

	public GameObject on_spread_fire_end;

	public float spread_warmup_time;

	public override void OnEnable()
	{
		base.OnEnable();
		if (on_spread_warmup)
		{
			on_spread_warmup.SetActive(false);
		}
		if (on_spread_fire_start)
		{
			on_spread_fire_start.SetActive(false);
		}
		if (on_spread_fire_end)
		{
			on_spread_fire_end.SetActive(false);
		}
	}

	public override void EnableShooting(bool _enable)
	{
		if (!_enable)
		{
			if (on_spread_warmup)
			{
				on_spread_warmup.SetActive(false);
			}
			if (on_spread_fire_start)
			{
				on_spread_fire_start.SetActive(false);
			}
			if (on_spread_fire_end)
			{
				on_spread_fire_end.SetActive(false);
			}
		}
		base.EnableShooting(_enable);
	}

	public override IEnumerator SpreadCannonFire()
	{
		StartCoroutine(base.SpreadCannonFire());
		StartCoroutine(SpreadCannonFireActivateObjectsCR());
		// Both parts run as coroutines started here, and the returned enumerator is empty, so
		// anything iterating it ends at once.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public virtual IEnumerator SpreadCannonFireActivateObjectsCR()
	{
		if (on_spread_fire_end)
		{
			on_spread_fire_end.SetActive(false);
		}
		if (on_spread_warmup)
		{
			on_spread_warmup.SetActive(true);
		}
		// A zero or negative warmup skips the wait, so the firing object shows in the same frame
		// as the warmup object.
		if (!(spread_warmup_time <= 0f))
		{
			yield return new WaitForSeconds(spread_warmup_time);
		}
		if (on_spread_fire_start)
		{
			on_spread_fire_start.SetActive(true);
		}
		// Firing lasts for the rest of spread_rot_time. For example, 2 s with a 0.5 s warmup gives
		// 1.5 s. A warmup longer than the rotation gives zero.
		yield return new WaitForSeconds(Mathf.Max(0f, spread_rot_time - spread_warmup_time));
		if (on_spread_fire_start)
		{
			on_spread_fire_start.SetActive(false);
		}
		if (on_spread_warmup)
		{
			on_spread_warmup.SetActive(false);
		}
		if (on_spread_fire_end)
		{
			on_spread_fire_end.SetActive(true);
		}
	}
}
