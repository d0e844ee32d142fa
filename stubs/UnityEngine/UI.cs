// Stand-in for the engine's UI components (not the engine itself).
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        string value = "";

        /// <summary>Null reads back as "", as on the engine.</summary>
        public string text { get => value; set => this.value = value ?? ""; }

        public Color color { get; set; } = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
    }
}
