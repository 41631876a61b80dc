// Stand-in for the game engine (not the engine itself): materials, shaders, textures, cameras, lights,
// renderers. Nothing is drawn: they keep the values the scripts set, and Blit records what it was given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public Shader(string name, bool supported = true) { this.name = name; isSupported = supported; }
        public bool isSupported { get; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader) { this.shader = shader; name = shader?.name; }
        public Shader shader { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture v) ? v : null;
        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out Vector4 v) ? v : default;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are dropped, unlike Unity, where a texture keeps its size in width
        /// and height.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { }
        public Texture blitSource { get; internal set; }
        public Material blitMaterial { get; internal set; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            // A null destination records nothing here, while Unity blits to the screen when dest
            // is null.
            if (dest is null) return;
            dest.blitSource = source;
            dest.blitMaterial = mat;
        }
    }

    public static class SystemInfo
    {
        [Obsolete("supportsImageEffects always returns true")]
        public static bool supportsImageEffects => EngineHost.ImageEffectsSupported;
    }

    public class Camera : Behaviour { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
}
