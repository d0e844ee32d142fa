// Stand-in for the engine (not the engine itself): sound, animation and art. The art is missing, so a sprite is a blank
// placeholder that carries its name; sounds and animations write a line saying what played.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play() => Console.WriteLine("[sound] " + gameObject.name);

        public void Stop()
        {
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) => Console.WriteLine("[animation] " + gameObject.name + ": " + stateName);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new() => path == null ? null : new T { name = path };
    }
}
