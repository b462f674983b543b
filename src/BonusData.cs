using UnityEngine;
using System;

/// <summary>
/// Serializable state of one pickup; its type is kept as a plain int.
/// </summary>
[Serializable]
public class BonusData {
	public int bonus_type = 0;
	///<FIELD>Type: float</FIELD>
	public float anim_time = 0.0f;
	///<FIELD>Type: Vector3</FIELD>
	public Vector3 position = new Vector3();
	///<FIELD>Type: float</FIELD>
	public float alpha = 0.0f;
}
