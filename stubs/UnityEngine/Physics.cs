// Stand-ins for UnityEngine.Physics, the colliders, RaycastHit, Rigidbody, ConstantForce and Collision:
// queries are answered from the active colliders' world bounds and the layer mask; nothing is simulated
// but the physics step's messages of triggers and particle colliders, from the same bounds
// (see README, stubs/UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		VelocityChange = 2, Acceleration = 5
	}

	public enum RigidbodyInterpolation
	{
		None = 0, Interpolate = 1
	}

	public partial struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public partial class Collision
	{
		public Collider collider;

		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public partial class Collider : Component
	{
		internal static readonly List<Collider> s_all = new List<Collider>();

		public bool enabled = true;
		public bool isTrigger;

		public Collider() { s_all.Add(this); }

		// The collider's box in its own space, before the transform.
		internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBox();
				Transform t = transform;
				Vector3 s = t.lossyScale, h = Vector3.Scale(lb.extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
				Quaternion q = t.rotation;
				Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
				Vector3 e = new Vector3(Math.Abs(ax.x) * h.x + Math.Abs(ay.x) * h.y + Math.Abs(az.x) * h.z,
					Math.Abs(ax.y) * h.x + Math.Abs(ay.y) * h.y + Math.Abs(az.y) * h.z,
					Math.Abs(ax.z) * h.x + Math.Abs(ay.z) * h.y + Math.Abs(az.z) * h.z);
				return new Bounds(t.TransformPoint(lb.center), e * 2f);
			}
		}

	}

	public partial class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBox() { return new Bounds(Vector3.zero, size); }
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;

		// Only an instant velocity change changes a value; forces and torques need a simulation there is none of.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.VelocityChange)
				velocity += force;
		}
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { }
	}

	public partial class ConstantForce : Behaviour
	{
		public Vector3 relativeTorque;
	}

	public static partial class Physics
	{

		// The colliders that take part: enabled, on an active object, on a layer of the mask.
		static IEnumerable<Collider> Active(int layerMask)
		{
			Collider.s_all.RemoveAll(c => c.m_destroyed || ReferenceEquals(c.m_gameObject, null) || c.m_gameObject.m_destroyed);
			foreach (Collider c in Collider.s_all.ToArray())
				if (c.enabled && c.m_gameObject.activeInHierarchy && (layerMask & (1 << c.m_gameObject.layer)) != 0)
					yield return c;
		}

		internal static bool Hit(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Bounds b = c.bounds;
			float d;
			if (!b.IntersectRay(ray, out d) || d > maxDistance)
				return false;
			hit.point = ray.GetPoint(d);
			hit.distance = d;
			hit.collider = c;
			Vector3 local = hit.point - b.center, e = b.extents;
			int axis = 0;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = e[i] > 0f ? Math.Abs(local[i]) / e[i] : 0f;
				if (f > best)
				{
					best = f;
					axis = i;
				}
			}
			Vector3 n = Vector3.zero;
			n[axis] = local[axis] >= 0f ? 1f : -1f;
			hit.normal = d == 0f ? -ray.direction : n;
			return true;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Active(layerMask))
			{
				RaycastHit h;
				if (Hit(c, ray, distance, out h))
					hits.Add(h);
			}
			return hits.ToArray();
		}

		// The nearest hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(origin, direction, distance, layerMask))
				if (!any || h.distance < hitInfo.distance)
				{
					hitInfo = h;
					any = true;
				}
			return any;
		}

		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		// The physics step's messages. A trigger collider that comes to overlap another collider (one of
		// the two with a Rigidbody) sends OnTriggerEnter to both objects, once until they part. A particle
		// of an emitter with a WorldParticleCollider that sends collision messages, inside a collider of
		// its mask, sends OnParticleCollision to both objects (each the other's) and is spent.
		internal static void Step()
		{
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			if (Collider.s_all.Exists(c => c.isTrigger))
			{
				List<Collider> all = new List<Collider>(Active(~0));
				List<Bounds> bounds = all.ConvertAll(c => c.bounds);
				for (int i = 0; i < all.Count; i++)
					for (int j = i + 1; j < all.Count; j++)
					{
						Collider a = all[i], b = all[j];
						if ((!a.isTrigger && !b.isTrigger) || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) || !bounds[i].Intersects(bounds[j]))
							continue;
						touching.Add((a, b));
						if (s_touching.Contains((a, b)))
							continue;
						a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
			}
			s_touching = touching;

			WorldParticleCollider.s_all.RemoveAll(w => w.m_destroyed || ReferenceEquals(w.m_gameObject, null) || w.m_gameObject.m_destroyed);
			foreach (WorldParticleCollider w in WorldParticleCollider.s_all.ToArray())
			{
				ParticleEmitter emitter = w.GetComponent<ParticleEmitter>();
				if (!w.sendCollisionMessage || emitter == null || !w.gameObject.activeInHierarchy)
					continue;
				Particle[] particles = emitter.particles;
				bool spent = false;
				for (int i = 0; i < particles.Length; i++)
					foreach (Collider c in Active(w.collidesWith))
						if (c.bounds.SqrDistance(particles[i].position) == 0f)
						{
							w.gameObject.SendMessage("OnParticleCollision", c.gameObject, SendMessageOptions.DontRequireReceiver);
							c.gameObject.SendMessage("OnParticleCollision", w.gameObject, SendMessageOptions.DontRequireReceiver);
							particles[i].energy = 0f;
							spent = true;
							break;
						}
				if (spent)
					emitter.particles = particles;
			}
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Active(layerMask))
				if (c.bounds.SqrDistance(position) <= radius * radius)
					found.Add(c);
			return found.ToArray();
		}
	}
}
