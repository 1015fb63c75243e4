// Stand-in for the Unity engine, not Unity itself: camera, line, light, audio state, UI and
// TextMesh Pro text, with only the members that the game's scripts and the example call.
// Nothing is drawn and no sound is made; a source that starts playing says so in a line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        Vector3 Local(float vx, float vy, float z)
        {
            float h = MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
            return new Vector3((vx * 2 - 1) * h * Screen.width / Screen.height, (vy * 2 - 1) * h, z);
        }

        /// <summary>
        /// The ray starts at the camera's position rather than on its near clip plane as in Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.rotation * Local(position.x / Screen.width, position.y / Screen.height, 1));

        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.rotation * Local(position.x, position.y, position.z);
    }

    public class LineRenderer : Component
    {
        internal readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Light : Behaviour { }

    public class Mesh
    {
        public Vector3[] vertices;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool playOnAwake = true;
        /// <summary>
        /// isPlaying stays true until Pause or Stop is called, while in Unity it turns false by
        /// itself when a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayScheduled(double time)
        {
            isPlaying = true;
            Debug.Log("Audio: " + clip?.name + " plays at " + time.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
        }

        public void Pause() => isPlaying = false;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Behaviour { public string text = ""; }

    public class Image : Behaviour { public Color color = new Color(1, 1, 1); }

    /// <summary>Setting a new value calls the listeners, as a moved slider does.</summary>
    public class Slider : Behaviour
    {
        float current;
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => current;
            // The value is not clamped here, while a Unity Slider keeps it between minValue and
            // maxValue, 0 and 1 by default.
            set { if (value != current) { current = value; onValueChanged.Invoke(value); } }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        event UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace TMPro
{
    using UnityEngine;

    /// <summary>Plain layout: one quad per visible character in one mesh, a line per '\n'.</summary>
    public class TMP_Text : Behaviour
    {
        string content = "";
        readonly Mesh mesh = new Mesh();
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        public string text
        {
            get => content;
            set { content = value ?? ""; ForceMeshUpdate(); }
        }

        public void ForceMeshUpdate()
        {
            int n = content.Length, first = 0, quads = 0;
            var chars = new TMP_CharacterInfo[n];
            var lines = new List<TMP_LineInfo>();
            var verts = new List<Vector3>();
            var pen = Vector3.zero;
            for (int i = 0; i < n; i++)
            {
                bool visible = !char.IsWhiteSpace(content[i]);
                chars[i] = new TMP_CharacterInfo { isVisible = visible, vertexIndex = quads * 4, bottomLeft = pen, topRight = pen + new Vector3(10, 12, 0) };
                if (visible)
                {
                    verts.AddRange(new[] { pen, pen + new Vector3(0, 12, 0), pen + new Vector3(10, 12, 0), pen + new Vector3(10, 0, 0) });
                    quads++;
                }
                pen.x += 10;
                if (content[i] == '\n' || i == n - 1)
                {
                    lines.Add(new TMP_LineInfo { firstCharacterIndex = first, lastCharacterIndex = i });
                    first = i + 1;
                    pen = new Vector3(0, pen.y - 14, 0);
                }
            }
            textInfo.characterCount = n;
            textInfo.characterInfo = chars;
            textInfo.lineCount = lines.Count;
            textInfo.lineInfo = lines.ToArray();
            textInfo.meshInfo = new[] { new TMP_MeshInfo { vertices = verts.ToArray(), mesh = mesh } };
            mesh.vertices = verts.ToArray();
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        /// <summary>
        /// Does nothing in this stub, while TextMesh Pro pushes the given mesh to the renderer so
        /// edited vertices show.
        /// </summary>
        public void UpdateGeometry(Mesh mesh, int index) { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public int characterCount, lineCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
        public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[0];
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int vertexIndex, materialReferenceIndex;
        public Vector3 bottomLeft, topRight;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex, lastCharacterIndex;
    }

    public struct TMP_MeshInfo
    {
        public Vector3[] vertices;
        public Mesh mesh;
    }

    public static class TMPro_EventManager
    {
        public static readonly FastAction<Object> TEXT_CHANGED_EVENT = new FastAction<Object>();
    }

    public class FastAction<A>
    {
        readonly List<Action<A>> actions = new List<Action<A>>();
        public void Add(Action<A> action) => actions.Add(action);
        public void Remove(Action<A> action) => actions.Remove(action);
        public void Call(A a) { foreach (Action<A> action in actions.ToArray()) action(a); }
    }
}
