using System;
using UnityEngine;

/// <summary>
/// A bullet that can be shot down (a rocket, a bomb): damage passed on by ReflectOnDamageBulletEx
/// takes its health, and at zero it blows up where it is.
/// </summary>
[Serializable]
public class BulletEx : bullet
{
	public float health = 1f;

	private float m_health;

	public override void EmitBullet(Transform sender_trans, Vector3 pos, Quaternion rot, int _bullet_ix)
	{
		m_health = health;
		base.EmitBullet(sender_trans, pos, rot, _bullet_ix);
	}

	public virtual void OnDamage(float _damage)
	{
		if (m_health <= 0 || !gameObject.activeInHierarchy || m_delayed_deactivation)
			return;
		m_health -= _damage;
		if (m_health <= 0)
			StartCoroutine(OnDestroyMy());
	}
}
