// Stand-in for the Unity engine's physics: axis-aligned boxes and a character controller that is a
// point moving between them.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger;
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds {
			get { return new Bounds(transform.position + center, size); }
		}

		internal bool Contains(Vector3 p) {
			Bounds b = bounds;
			for(int i = 0; i < 3; i++) {
				if(p[i] < b.min[i] || p[i] > b.max[i]) return false;
			}
			return true;
		}

		// Whether the segment passes through the inside of the box.
		internal bool Crosses(Vector3 from, Vector3 to) {
			Bounds b = bounds;
			float enter = 0, exit = 1;
			for(int i = 0; i < 3; i++) {
				float d = to[i] - from[i];
				if(d == 0) {
					if(from[i] <= b.min[i] || from[i] >= b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - from[i]) / d, t2 = (b.max[i] - from[i]) / d;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter < exit;
		}
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }

		// Moving into a solid box from above lands on its top; from elsewhere it stops the move.
		public void Move(Vector3 motion) {
			Vector3 from = transform.position, to = from + motion;
			BoxCollider[] boxes = FindObjectsOfType<BoxCollider>();
			List<BoxCollider> hits = new List<BoxCollider>();
			isGrounded = false;
			foreach(BoxCollider box in boxes) {
				if(box.isTrigger) continue;
				Bounds b = box.bounds;
				if(from.y >= b.max.y && to.y <= b.max.y && box.Contains(new Vector3(to.x, b.center.y, to.z))) {
					to.y = b.max.y;
					isGrounded = true;
					hits.Add(box);
				} else if(box.Crosses(from, to)) {
					to = from;
					hits.Add(box);
				}
			}
			// The position is set before the messages, so a script that moves the player keeps its move.
			transform.position = to;
			foreach(BoxCollider box in boxes) {
				if(!box.isTrigger) continue;
				bool wasIn = box.Contains(from), isIn = box.Contains(to), crossed = box.Crosses(from, to);
				if(!wasIn && (isIn || crossed)) box.gameObject.Send("OnTriggerEnter", this);
				if(!isIn && (wasIn || crossed)) box.gameObject.Send("OnTriggerExit", this);
			}
			foreach(BoxCollider box in hits) gameObject.Send("OnControllerColliderHit", box);
		}
	}
}
