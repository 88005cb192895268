// Stand-in for the game engine's (UnityEngine) cameras and physics: orthographic screen rays and
// ray casts against box colliders, with the layer mask.
using System;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	/// <summary>A box, given in its object's space.</summary>
	public class Collider : Component
	{
		public Vector3 center, size = Vector3.one;
	}

	public static class Physics
	{
		/// <summary>The nearest active collider on the ray, within the distance and the layer mask.</summary>
		public static bool Raycast (Ray ray, out RaycastHit hit, float distance, int layerMask = -1)
		{
			hit = new RaycastHit { distance = distance };
			foreach (var go in Engine.Live ()) {
				var box = go.GetComponent<Collider> ();
				if (box == null || ((1 << go.layer) & layerMask) == 0)
					continue;
				var t = go.transform;
				Vector3 o = t.InverseTransformPoint (ray.origin) - box.center;
				Vector3 d = Vector3.Divide (t.rotation.inverse * ray.direction, t.lossyScale);
				float near = 0, far = hit.distance;
				for (int i = 0; i < 3 && near <= far; i++) {
					float half = Math.Abs (box.size[i] / 2);
					if (Math.Abs (d[i]) < 1e-9f) {
						if (Math.Abs (o[i]) > half)
							near = float.PositiveInfinity;
					} else {
						float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
						near = Math.Max (near, Math.Min (t1, t2));
						far = Math.Min (far, Math.Max (t1, t2));
					}
				}
				if (near <= far && near < hit.distance)
					hit = new RaycastHit { collider = box, point = ray.origin + ray.direction * near, distance = near };
			}
			return hit.collider != null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindGameObjectWithTag ("MainCamera")?.GetComponent<Camera> ();

		/// <summary>An orthographic ray: the screen's height spans twice orthographicSize.</summary>
		public Ray ScreenPointToRay (Vector3 position)
		{
			float k = orthographicSize / (Screen.height / 2f);
			var r = transform.rotation;
			var offset = new Vector3 ((position.x - Screen.width / 2f) * k, (position.y - Screen.height / 2f) * k, 0);
			return new Ray (transform.position + r * offset, r * new Vector3 (0, 0, 1));
		}
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "SceneGround" };
		public static int NameToLayer (string name) => Array.IndexOf (layers, name);
	}
}
