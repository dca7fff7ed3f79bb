// Stands in for Unity's Mathf, Random and Time: the maths done for real; Time is set by Engine's
// frame loop.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int RoundToInt(float f) => (int)MathF.Round(f);

        /// <summary>
        /// The sRGB transfer curve.
        /// </summary>
        public static float LinearToGammaSpace(float value)
        {
            return value <= 0.0031308f ? value * 12.92f : 1.055f * MathF.Pow(value, 1f / 2.4f) - 0.055f;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)random.NextDouble();

        /// <summary>
        /// The maximum excluded.
        /// </summary>
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 and read-only here; Unity's fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime { get; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
