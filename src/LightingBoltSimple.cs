using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// A lightning bolt drawn with a line renderer from this object to target, its inner points
/// jittered anew every update_time seconds.
/// </summary>
[Serializable]
public class LightingBoltSimple : MonoBehaviour
{
	public Transform target;
	public LineRenderer line_renderer;
	public int segments_cnt = 8;
	public float noise = 2f;
	public float update_time = 0.05f;

	public virtual void PrepareBoltMovement()
	{
		if (!line_renderer)
			line_renderer = (LineRenderer)GetComponent(typeof(LineRenderer));
		if (line_renderer)
			line_renderer.SetVertexCount(segments_cnt + 1);
		UpdateBolt();
	}

	/// <summary>
	/// Runs while the bolt is shown and has a target.
	/// </summary>
	public virtual IEnumerator StartBoltMovement()
	{
		while (gameObject.activeInHierarchy && target)
		{
			UpdateBolt();
			yield return new WaitForSeconds(update_time);
		}
	}

	public virtual void UpdateBolt()
	{
		if (!line_renderer || !target)
			return;
		for (int i = 0; i <= segments_cnt; i++)
		{
			Vector3 pos = Vector3.Lerp(transform.position, target.position, (float)i / segments_cnt);
			if (i > 0 && i < segments_cnt)
				pos += Random.insideUnitSphere * noise;
			line_renderer.SetPosition(i, pos);
		}
	}
}
