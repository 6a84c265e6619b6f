// Stand-in for Unity's camera, renderer, physics and animation components. Nothing is rendered
// and no collision is detected: the host sends the collision, trigger and render messages.
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public bool orthographic;
        public float orthographicSize;
        public float aspect;
        public float fieldOfView;
        // the stand-in's own to set: Unity takes the pixel size from the screen
        public int pixelWidth, pixelHeight;

        public static Camera main {
            get {
                return GameObject.FindGameObjectsWithTag("MainCamera")
                    .Select(o => o.GetComponent<Camera>())
                    .FirstOrDefault(camera => camera != null && camera.enabled);
            }
        }
    }

    public class RenderTexture {
        public int width, height;
        // the stand-in's own: whether DiscardContents was called
        public bool contentsDiscarded;

        public void DiscardContents() {
            contentsDiscarded = true;
        }
    }

    public static class Graphics {
        // the stand-in's own: the texture last drawn to the screen
        public static RenderTexture screen;

        /// <summary>
        /// A non-null dest is ignored here, unlike Unity, which copies source into it.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest) {
            if (dest == null)
                screen = source;
        }
    }

    // plain physics: unit inertia, torque changes the angular velocity at once
    public class Rigidbody : Component {
        public Vector3 angularVelocity;

        public void AddTorque(float x, float y, float z) {
            angularVelocity += new Vector3(x, y, z);
        }
    }

    public class Rigidbody2D : Component {
        public float mass = 1;
    }

    public class Collision2D {
        public Rigidbody2D rigidbody;
        public Rigidbody2D otherRigidbody;
        public Vector2 relativeVelocity;
    }

    public class Collider2D : Behaviour {
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size;

        /// <summary>
        /// Ignores scale, rotation and offset, unlike Unity.
        /// </summary>
        public Bounds bounds {
            get { return new Bounds(transform.position, size); }
        }
    }

    public class Animator : Behaviour {
    }

    public struct AnimatorStateInfo {
    }

    public abstract class StateMachineBehaviour {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        }
    }
}
