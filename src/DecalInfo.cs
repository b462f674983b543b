using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What a hit leaves on one layer: an effect at the hit and a mark (up to max_cnt of them, the
/// oldest reused).
/// </summary>
[Serializable]
public class DecalInfo
{
	public int layer;
	public eDecalType decal_type = eDecalType.DECAL_NORMAL;
	public explosion hit_explosion;
	public GameObject decal;
	public int max_cnt = 10;
	public float min_damage;	// weaker hits leave nothing

	[NonSerialized]
	private GameObject[] m_decals;
	[NonSerialized]
	private int m_decal_ix;

	/// <summary>
	/// Lays the next mark flat on the surface at _pos.
	/// </summary>
	public virtual void PlaceDecal(Vector3 _pos, Vector3 _normal)
	{
		if (!decal || max_cnt <= 0)
			return;
		if (m_decals == null)
			m_decals = new GameObject[max_cnt];
		if (!m_decals[m_decal_ix])
			m_decals[m_decal_ix] = (GameObject)Object.Instantiate(decal);
		GameObject go = m_decals[m_decal_ix];
		m_decal_ix = (m_decal_ix + 1) % max_cnt;
		go.transform.position = _pos + _normal * 0.1f;
		go.transform.rotation = Quaternion.FromToRotation(Vector3.up, _normal);
		go.SetActive(true);
	}
}
