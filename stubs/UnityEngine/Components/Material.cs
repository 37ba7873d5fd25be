// Stand-in for Unity's Material, Shader and Sprite (UnityEngine): named placeholders; a material keeps its colors.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;

        Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) { return _colors.TryGetValue(name, out Color c) ? c : Color.clear; }
    }

    // Art is not loaded: a sprite is only a name.
    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }
}
