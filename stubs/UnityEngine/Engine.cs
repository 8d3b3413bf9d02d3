// Stand-in for the Unity engine, not the engine itself: the frame loop, 2D contacts, input and random
// numbers, as the game's scripts and the start call them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Runs the scene as the engine's player loop would; the start calls Step once a frame.
    public static class Engine
    {
        public const float frameTime = 0.02f;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static HashSet<GameObject> doomed = new HashSet<GameObject>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        // Empties the scene, for a new one to be built.
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            contacts.Clear();
            Physics2D.ignored.Clear();
            Input.axes.Clear();
            Input.mouseButtonsDown = new bool[3];
        }

        // Takes an object out of the scene, so it serves only as a prefab for Instantiate.
        public static GameObject Prefab(GameObject obj)
        {
            objects.Remove(obj);
            return obj;
        }

        internal static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

        public static void Step()
        {
            List<GameObject> scene = Active();
            List<MonoBehaviour> scripts = scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.awake))
            {
                script.awake = true;
                script.Send("Awake");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled && !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled && s.started))
                script.Send("Update");

            foreach (Rigidbody2D body in scene.SelectMany(o => o.components.OfType<Rigidbody2D>()))
                body.transform.position += body.velocity * frameTime;

            // Each side hears of a contact once, when it begins. A pair that a script pulled apart
            // again in its message is not kept, so touching it again is a new contact. The scene is
            // read again here, as Update may have shown, hidden or made objects.
            List<Collider2D> colliders = Active().SelectMany(o => o.components.OfType<Collider2D>()).ToList();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (Physics2D.ignored.Contains((a.gameObject.layer, b.gameObject.layer)) || !a.Overlaps(b))
                        continue;
                    if (!contacts.Contains((a, b)))
                    {
                        Touch(a, b);
                        Touch(b, a);
                    }
                    if (a.Overlaps(b))
                        touching.Add((a, b));
                }
            contacts = touching;

            foreach (GameObject obj in doomed)
            {
                obj.transform.parent = null;
                obj.Remove();
            }
            doomed.Clear();
        }

        static void Touch(Collider2D self, Collider2D other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (trigger)
                    script.Send("OnTriggerEnter2D", other);
                else
                    script.Send("OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
            }
        }
    }

    public static class Physics2D
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored.Add((layer1, layer2));
            ignored.Add((layer2, layer1));
        }
    }

    // Holds what the start sets for the frame in place of keyboard and mouse.
    public static class Input
    {
        public static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static bool[] mouseButtonsDown = new bool[3];
        public static Vector3 mousePosition;

        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        public static bool GetMouseButtonDown(int button) => mouseButtonsDown[button];
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        // The int form leaves max out.
        public static int Range(int min, int max) => generator.Next(min, max);

        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }
}
