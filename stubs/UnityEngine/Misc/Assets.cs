// Stand-in for UnityEngine's asset types (Texture, Texture2D, Sprite, Shader, Material, Font): they hold what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            // Unity throws when the array length is not width times height; here any array
            // replaces the pixels.
            pixels = (Color[])colors.Clone();
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetColor(string name, Color color) { colors[name] = color; }
        public void SetTextureOffset(string name, Vector2 offset) { textureOffsets[name] = offset; }
    }

    public class Font : Object
    {
        public Material material { get; set; }
    }
}
