// Stand-in for the Unity engine's modules and packages that the game's scripts use: plain physics,
// rendering, animation, audio, the Input System, UI, event system, video and TextMeshPro. They keep
// the state the scripts set so that it can be read back; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    /// <summary>An axis-aligned box around the local box center ± size / 2, turned and scaled with the object.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public virtual Bounds bounds
        {
            get
            {
                Vector3 half = Vector3.Scale(transform.lossyScale, size) / 2;
                Quaternion rotation = transform.rotation;
                Vector3 x = rotation * new Vector3(half.x, 0, 0), y = rotation * new Vector3(0, half.y, 0), z = rotation * new Vector3(0, 0, half.z);
                var extents = new Vector3(
                    Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
                    Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
                    Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
                return new Bounds(transform.TransformPoint(center), extents * 2);
            }
        }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float diameter = 2 * radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * diameter);
            }
        }
    }

    /// <summary>Moves its object, never below the ground plane y = 0; does nothing while disabled.</summary>
    public class CharacterController : Collider
    {
        /// <summary>
        /// Unity's Move returns CollisionFlags, is stopped by scene colliders and sets isGrounded
        /// from that contact; here Move returns nothing and only clamps y at 0, and isGrounded just
        /// tests y &lt;= 0.
        /// </summary>
        public bool isGrounded => transform.position.y <= 0;

        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            Vector3 position = transform.position + motion;
            transform.position = position with { y = Math.Max(position.y, 0) };
        }
    }

    /// <summary>The project's physics settings: the pairs of layers whose objects never touch.</summary>
    public static class Physics
    {
        internal static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            foreach ((int, int) pair in new[] { (layer1, layer2), (layer2, layer1) })
            {
                if (ignore)
                {
                    s_IgnoredLayers.Add(pair);
                }
                else
                {
                    s_IgnoredLayers.Remove(pair);
                }
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        readonly Vector3 m_Normal;

        internal Collision(GameObject other, Vector3 normal)
        {
            gameObject = other;
            m_Normal = normal;
        }

        public GameObject gameObject { get; }
        /// <summary>
        /// The index is ignored, so every index gives the one stored normal; Unity's Collision
        /// holds a list of contact points.
        /// </summary>
        public ContactPoint GetContact(int index) => new ContactPoint { normal = m_Normal };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            m_Floats = new Dictionary<string, float>(source.m_Floats);
        }

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.GetValueOrDefault(name);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] Material m_Instance;

        /// <summary>The renderer's own copy of its material, made on first use, as the engine does.</summary>
        public Material material
        {
            get => sharedMaterial != null && sharedMaterial == m_Instance ? m_Instance : sharedMaterial = m_Instance = new Material(sharedMaterial);
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// Holds exactly two positions, and an index other than 0 or 1 throws; Unity's LineRenderer
        /// sizes its array by a settable positionCount, which defaults to two.
        /// </summary>
        readonly Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// One table serves every parameter type, and names need no declaring, so an unset name
        /// reads as 0 or false. A trigger stays at 1 until overwritten, whereas Unity clears it
        /// once a transition consumes it.
        /// </summary>
        readonly Dictionary<string, int> m_Parameters = new Dictionary<string, int>();
        public void SetBool(string name, bool value) => m_Parameters[name] = value ? 1 : 0;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public void SetTrigger(string name) => m_Parameters[name] = 1;
        public bool GetBool(string name) => GetInteger(name) != 0;
        public int GetInteger(string name) => m_Parameters.GetValueOrDefault(name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing clears isPlaying here, so it stays true after Play; in Unity it turns false when
        /// the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl
    {
        int m_PressedFrame = -1;

        /// <summary>True during the frame that runs next after the host's Press.</summary>
        public bool wasPressedThisFrame => m_PressedFrame == Time.frameCount;

        /// <summary>Host side: presses the button for the next frame.</summary>
        public void Press() => m_PressedFrame = Time.frameCount + 1;
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly object m_Value;

            /// <summary>Host side: the phase of the action and its value.</summary>
            public CallbackContext(InputActionPhase phase, object value = null)
            {
                this.phase = phase;
                m_Value = value;
            }

            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            /// <summary>
            /// A stored value of another type gives default(TValue) here; Unity's ReadValue throws
            /// when the type does not match.
            /// </summary>
            public TValue ReadValue<TValue>() where TValue : struct => m_Value is TValue value ? value : default;
        }
    }

    public class InputDevice { }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; internal set; }
        public ButtonControl buttonSouth { get; } = new ButtonControl();
        public ButtonControl xButton { get; } = new ButtonControl();
        public ButtonControl yButton { get; } = new ButtonControl();
        public ButtonControl rightShoulder { get; } = new ButtonControl();
        public ButtonControl aButton => buttonSouth;
    }

    public class Keyboard : InputDevice
    {
        public ButtonControl anyKey { get; } = new ButtonControl();
    }

    public static class InputSystem
    {
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();

        public static TDevice AddDevice<TDevice>() where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            s_Devices.Add(device);
            if (device is Gamepad gamepad)
            {
                Gamepad.current = gamepad;
            }
            return device;
        }

        /// <summary>The device of that type that was added last.</summary>
        public static TDevice GetDevice<TDevice>() where TDevice : InputDevice => s_Devices.OfType<TDevice>().LastOrDefault();
    }

    public class PlayerInput : MonoBehaviour
    {
        public int playerIndex { get; internal set; } = -1;
    }

    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        bool m_JoiningEnabled = true;
        int m_PlayerCount;

        public event Action<PlayerInput> onPlayerJoined;

        public void DisableJoining() => m_JoiningEnabled = false;

        /// <summary>Host side: instantiates the player prefab with the next player index.</summary>
        public PlayerInput JoinPlayer()
        {
            if (!m_JoiningEnabled)
            {
                return null;
            }
            PlayerInput player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            player.playerIndex = m_PlayerCount++;
            onPlayerJoined?.Invoke(player);
            return player;
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        void Awake() => current = this;

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }
}

namespace TMPro
{
    using UnityEngine;

    public enum TMP_VertexDataUpdateFlags { None = 0, All = 255 }

    public struct TMP_WordInfo
    {
        public int firstCharacterIndex;
        public int characterCount;
    }

    public struct TMP_CharacterInfo
    {
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_MeshInfo
    {
        public Color32[] colors32;
    }

    public class TMP_TextInfo
    {
        public TMP_WordInfo[] wordInfo;
        public TMP_CharacterInfo[] characterInfo;
        public TMP_MeshInfo[] meshInfo;
    }

    /// <summary>Lays out one quad of four vertices a character, with words as runs of letters and digits.</summary>
    public class TMP_Text : MonoBehaviour
    {
        string m_Text = "";
        TMP_TextInfo m_TextInfo;
        public Color color = Color.white;

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value;
                m_TextInfo = null;
            }
        }

        public TMP_TextInfo textInfo => m_TextInfo ??= new TMP_TextInfo
        {
            characterInfo = m_Text.Select((c, i) => new TMP_CharacterInfo { vertexIndex = 4 * i }).ToArray(),
            wordInfo = System.Text.RegularExpressions.Regex.Matches(m_Text, "[A-Za-z0-9]+")
                .Select(m => new TMP_WordInfo { firstCharacterIndex = m.Index, characterCount = m.Length }).ToArray(),
            meshInfo = new[] { new TMP_MeshInfo { colors32 = Enumerable.Repeat((Color32)color, 4 * m_Text.Length).ToArray() } },
        };

        /// <summary>
        /// Empty body, so colours written into textInfo.meshInfo go nowhere; in TextMeshPro this
        /// call pushes edited vertex data to the mesh.
        /// </summary>
        public void UpdateVertexData(TMP_VertexDataUpdateFlags flags) { }
    }
}
