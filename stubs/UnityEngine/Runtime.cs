// Stand-in for the engine (not the engine itself): the small runtime types that the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b;

        public static Color red => new Color { r = 1 };
        public static Color white => new Color { r = 1, g = 1, b = 1 };
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>Immediate-mode GUI: what it draws is written out as text, one line a label.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text) => Label(position, text);

        public static void Label(Rect position, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Console.WriteLine(text);
            }
        }

        public static void BeginGroup(Rect position)
        {
        }

        public static void EndGroup()
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>The upper bound is excluded, as for the engine's integer Range.</summary>
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);

        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Application
    {
        /// <summary>The save folder; the start and the tests set it.</summary>
        public static string persistentDataPath { get; set; }

        public static void Quit() => Host.Quit();
    }
}
