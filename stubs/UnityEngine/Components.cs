// Stand-in for the engine's (Unity's) built-in components and assets: renderers, 2D colliders and
// rays, the animator, audio, the camera, textures, sprites and clips.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Contains(Vector2 point)
        {
            GetBox(out Vector2 min, out Vector2 max);
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }

        internal bool Overlaps(BoxCollider2D other)
        {
            GetBox(out Vector2 min, out Vector2 max);
            other.GetBox(out Vector2 otherMin, out Vector2 otherMax);
            return min.x <= otherMax.x && otherMin.x <= max.x && min.y <= otherMax.y && otherMin.y <= max.y;
        }

        private void GetBox(out Vector2 min, out Vector2 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 centre = transform.TransformPoint(offset);
            float halfX = Mathf.Abs(size.x * scale.x) / 2f, halfY = Mathf.Abs(size.y * scale.y) / 2f;
            min = new Vector2(centre.x - halfX, centre.y - halfY);
            max = new Vector2(centre.x + halfX, centre.y + halfY);
        }
    }

    public class Rigidbody2D : Component { }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>The nearest (lowest z, then highest sorting order, then last in the hierarchy) active, enabled box on a layer of the mask that contains the ray's point.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            Vector2 point = ray.origin;
            BoxCollider2D best = null;
            foreach (BoxCollider2D box in Engine.AllInScene<BoxCollider2D>())
            {
                if (!box.isActiveAndEnabled || (layerMask & (1 << box.gameObject.layer)) == 0 || !box.Contains(point))
                {
                    continue;
                }
                if (best == null || Nearer(box, best))
                {
                    best = box;
                }
            }
            return new RaycastHit2D { collider = best };
        }

        private static bool Nearer(BoxCollider2D a, BoxCollider2D b)
        {
            float za = a.transform.position.z, zb = b.transform.position.z;
            if (za != zb)
            {
                return za < zb;
            }
            return Order(a) >= Order(b);
        }

        private static int Order(Component c)
        {
            Renderer r = c.GetComponent<Renderer>();
            return r == null ? 0 : r.sortingOrder;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;

        public bool IsName(string stateName)
        {
            return name == stateName || "Base Layer." + name == stateName;
        }
    }

    /// <summary>The plainest table of an animator controller (the asset is not in the source): its entry state, the state that
    /// a parameter value ("type=1", "isSit=True") leads to, and the state that a state goes on to once it has played through.</summary>
    public class RuntimeAnimatorController : Object
    {
        public string entry = "";
        public readonly Dictionary<string, string> next = new Dictionary<string, string>();
    }

    /// <summary>Parameters are stored; a change moves the state, on the next frame step, as the controller's table says.</summary>
    public class Animator : Behaviour
    {
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state = "";
        internal float normalizedTime;
        private RuntimeAnimatorController controller;
        private string changed;
        public float speed = 1f;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                state = value.entry;
                normalizedTime = 0f;
            }
        }

        public void SetBool(string name, bool value) { Set(name, value, false); }
        public void SetInteger(string name, int value) { Set(name, value, 0); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object value) && (bool)value; }

        private void Set(string name, object value, object unset)
        {
            if (!value.Equals(parameters.TryGetValue(name, out object old) ? old : unset))
            {
                changed = name + "=" + value;
            }
            parameters[name] = value;
        }

        /// <summary>A frame: a changed parameter leads to its state (or, without one in the table, to a state that no script
        /// tests: the value itself), then time goes on, and a state that has played through goes on where the table says.</summary>
        internal void Advance(float deltaTime)
        {
            if (controller != null && changed != null)
            {
                state = controller.next.TryGetValue(changed, out string to) ? to : changed;
                normalizedTime = 0f;
            }
            changed = null;
            normalizedTime += speed * deltaTime;
            if (controller != null && normalizedTime >= 1f && controller.next.TryGetValue(state, out string after))
            {
                state = after;
                normalizedTime = 0f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = state, normalizedTime = normalizedTime };
        }

        /// <summary>The host's view: the state and the parameters set so far.</summary>
        public override string ToString()
        {
            return state + (parameters.Count == 0 ? "" : " [" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "]");
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>What was played, with its volume (there is no sound device here).</summary>
        public static readonly List<(string clip, float volume)> Played = new List<(string, float)>();

        public float volume = 1f;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Played.Add((clip == null ? "(none)" : clip.name, volumeScale * volume));
        }

        public void Stop()
        {
            Played.Add(("(stop)", 0f));
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>An unnamed sprite, as in the engine.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = "" };
        }
    }

    /// <summary>Orthographic, 100 pixels a unit, centred on its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 6.4f;

        public static Camera main
        {
            get { return Engine.AllInScene<Camera>().FirstOrDefault(c => c.isActiveAndEnabled); }
        }

        private float PixelsPerUnit { get { return Screen.height / 2f / orthographicSize; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - Screen.width / 2f) / PixelsPerUnit,
                centre.y + (position.y - Screen.height / 2f) / PixelsPerUnit, position.z + centre.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3((position.x - centre.x) * PixelsPerUnit + Screen.width / 2f,
                (position.y - centre.y) * PixelsPerUnit + Screen.height / 2f, position.z - centre.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 world = ScreenToWorldPoint(position);
            return new Ray(new Vector3(world.x, world.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }
    }
}
