// Stand-in for UnityEngine's rendering types (Unity engine): nothing is drawn; cameras, lights, materials and renderers hold their values.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public RenderTexture activeTexture { get { return targetTexture; } }

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Empty here, so nothing is rendered; in Unity, Render draws the camera's view into its
        /// target texture or onto the screen.
        /// </summary>
        public void Render()
        {
        }

        /// <summary>A pinhole ray from the camera through a pixel of its target (or the screen).</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            // The ray here always starts at the camera's position and always uses the perspective
            // field of view, so orthographicSize plays no part; Unity starts a perspective ray on
            // the near clip plane and gives parallel rays for an orthographic camera.
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((2f * pos.x / w - 1f) * tan * w / h, (2f * pos.y / h - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader here; Unity's Shader.Find gives null when no shader of that
        /// name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0f; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public Color GetColor(string property) { Color v; return colors.TryGetValue(property, out v) ? v : Color.white; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { Texture v; return textures.TryGetValue(property, out v) ? v : null; }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        private Material[] shared = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])shared.Clone(); }
            set
            {
                shared = value != null ? (Material[])value.Clone() : new Material[0];
                instanced = false;
            }
        }

        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        /// <summary>As in Unity, the first read gives this renderer its own copies of its materials.</summary>
        public Material[] materials
        {
            get
            {
                Instance();
                return (Material[])shared.Clone();
            }
            set
            {
                sharedMaterials = value;
                instanced = true;
            }
        }

        public Material material
        {
            get
            {
                Instance();
                return sharedMaterial;
            }
            set { materials = new[] { value }; }
        }

        private void Instance()
        {
            if (instanced)
            {
                return;
            }
            instanced = true;
            Material[] own = new Material[shared.Length];
            for (int i = 0; i < shared.Length; i++)
            {
                own[i] = shared[i] != null ? new Material(shared[i]) { name = shared[i].name + " (Instance)" } : null;
            }
            shared = own;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
    }

    public class MeshFilter : Component
    {
    }

    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; }
        /// <summary>
        /// isPlaying just mirrors isEmitting, so Stop makes both false at once; in Unity, isPlaying
        /// stays true after Stop until the live particles have died.
        /// </summary>
        public bool isPlaying { get { return isEmitting; } }

        public void Play() { isEmitting = true; }
        public void Stop() { isEmitting = false; }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor;
        public static float fogDensity;
        public static float ambientIntensity;
        public static float reflectionIntensity;

        static RenderSettings()
        {
            Defaults();
            EngineHost.Resetting += Defaults;
        }

        private static void Defaults()
        {
            fog = false;
            fogColor = Color.grey;
            fogDensity = 0.01f;
            ambientIntensity = 1f;
            reflectionIntensity = 1f;
        }
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;

        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
    }

    public struct RenderTargetIdentifier
    {
    }
}
