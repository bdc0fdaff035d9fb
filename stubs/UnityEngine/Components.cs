// Stand-in for the Unity engine: animator, audio, particles, rendering pieces, camera and UI.
// Renderer-only work draws nothing; what plays is kept in fields that the host can inspect.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum HumanBodyBones { Hips, LeftFoot, RightFoot, RightShoulder, RightHand, LeftHand }
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public class Avatar : Object { }

    /// <summary>The states it lists (name → behaviours); set by the host or loaded as a blank.</summary>
    public class RuntimeAnimatorController : Object
    {
        public Dictionary<string, List<StateMachineBehaviour>> states = new Dictionary<string, List<StateMachineBehaviour>>();
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;
        public bool IsName(string stateName) => name == stateName;
    }

    public class Animator : Behaviour, IEngineTicked
    {
        public Avatar avatar;
        public RuntimeAnimatorController runtimeAnimatorController;
        public string state = "";
        public float normalizedTime;
        public Dictionary<string, object> parameters = new Dictionary<string, object>();
        public Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        public Dictionary<string, object> ik = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(name);
            parameters[name] = dampTime <= 0 ? value : cur + (value - cur) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>A bool set true whose name is a state of the controller enters that state.</summary>
        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
            // Here a true bool named as a state of the controller enters that state at once, while
            // in Unity a parameter only feeds the transitions set in the controller.
            if (value && state != name && runtimeAnimatorController != null && runtimeAnimatorController.states.ContainsKey(name)) Play(name);
        }

        /// <summary>
        /// The transition time is ignored and the state changes at once, where Unity blends into
        /// the new state over that time.
        /// </summary>
        public void CrossFade(string stateName, float transition) => Play(stateName);
        public void Play(string stateName)
        {
            Behaviours(state).ForEach(b => b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0));
            state = stateName;
            normalizedTime = 0;
            Behaviours(state).ForEach(b => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0));
        }
        List<StateMachineBehaviour> Behaviours(string s) =>
            runtimeAnimatorController != null && runtimeAnimatorController.states.TryGetValue(s, out var l) ? l.ToList() : new List<StateMachineBehaviour>();

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { name = state, normalizedTime = normalizedTime };

        /// <summary>The descendant named as the bone.</summary>
        public Transform GetBoneTransform(HumanBodyBones bone) =>
            gameObject.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == bone.ToString());

        public void SetLayerWeight(int layer, float weight) => layerWeights[layer] = weight;
        /// <summary>
        /// Only the overall weight is kept here, while Unity also applies the body, head, eyes and
        /// clamp weights.
        /// </summary>
        public void SetLookAtWeight(float weight, float body, float head, float eyes, float clamp) => ik["lookAtWeight"] = weight;
        public void SetLookAtPosition(Vector3 p) => ik["lookAtPosition"] = p;
        public void SetIKPositionWeight(AvatarIKGoal g, float w) => ik[g + "PositionWeight"] = w;
        public void SetIKRotationWeight(AvatarIKGoal g, float w) => ik[g + "RotationWeight"] = w;
        public void SetIKPosition(AvatarIKGoal g, Vector3 p) => ik[g + "Position"] = p;
        public void SetIKRotation(AvatarIKGoal g, Quaternion r) => ik[g + "Rotation"] = r;

        void IEngineTicked.Tick(float deltaTime)
        {
            // normalizedTime grows by seconds here, while in Unity it counts clip lengths, so 1
            // there means one full play of the clip.
            normalizedTime += deltaTime;
            Engine.SendToObject(gameObject, "OnAnimatorMove");
            Engine.SendToObject(gameObject, "OnAnimatorIK", 0);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long unless the host sets it, where Unity reports the clip's
        /// real length.
        /// </summary>
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float pitch = 1;
        public bool playing;
        public AudioClip lastOneShot;
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>
        /// Only the last clip is recorded and nothing is heard, whereas Unity plays the clip and
        /// mixes overlapping one-shots.
        /// </summary>
        public void PlayOneShot(AudioClip c) { lastOneShot = c; }
        /// <summary>Disabling stops it; enabling or activating plays its clip when playOnAwake.</summary>
        internal override void OnEnabledChanged() { playing = enabled && playOnAwake && clip != null; }

        /// <summary>As the engine does: a temporary "One shot audio" object plays the clip there.</summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var s = go.AddComponent<AudioSource>();
            s.clip = c;
            s.Play();
            Object.Destroy(go, c != null ? c.length : 1);
        }
    }

    public class ParticleSystem : Component
    {
        public bool playing;
        public float startSpeed = 5, startLifetimeMultiplier = 1;
        public bool isPlaying => playing && gameObject.activeInHierarchy;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        public MainModule main => new MainModule { system = this };

        public struct MinMaxCurve { public float constant; }
        public struct MainModule
        {
            internal ParticleSystem system;
            public MinMaxCurve startSpeed => new MinMaxCurve { constant = system.startSpeed };
            public float startLifetimeMultiplier { get => system.startLifetimeMultiplier; set => system.startLifetimeMultiplier = value; }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float spotAngle = 30, range = 10;
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Color[] colors;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class RenderTexture : Object
    {
        public void DiscardContents() { }
    }

    public class Font : Object { }

    /// <summary>A perspective camera on a 1280 × 720 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float Aspect => Screen.width / (float)Screen.height;

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(0.5f + 0.5f * l.x / (l.z * TanHalf * Aspect), 0.5f + 0.5f * l.y / (l.z * TanHalf), l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 sp)
        {
            var d = new Vector3((sp.x / Screen.width * 2 - 1) * TanHalf * Aspect, (sp.y / Screen.height * 2 - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0.196f, 0.196f, 0.196f);
        public Font font;
    }

    /// <summary>The value is kept within min and max.</summary>
    public class Slider : Behaviour
    {
        public float minValue, maxValue = 1;
        float _value;
        /// <summary>
        /// Setting the value raises no event here, while Unity's Slider invokes onValueChanged when
        /// the value changes.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp(value, minValue, maxValue); }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}
