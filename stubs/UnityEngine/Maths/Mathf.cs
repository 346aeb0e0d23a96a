// Stand-in for UnityEngine.Mathf (Unity engine): float helpers, damping and 2D Perlin noise, written from the
// documented maths for the members the game calls.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Tan(float f) => (float)Math.Tan(f);
		public static float Asin(float f) => (float)Math.Asin(f);
		public static float Acos(float f) => (float)Math.Acos(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int v) => Math.Abs(v);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Floor(float f) => (float)Math.Floor(f);
		// Round halves to even, as .NET's Math.Round does.
		public static float Round(float f) => (float)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
		public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
		public static float Clamp01(float value) => value < 0f ? 0f : (value > 1f ? 1f : value);

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static bool Approximately(float a, float b)
			=> Math.Abs(b - a) < Max(1e-6f * Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);

		public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

		// Shortest signed difference from current to target, in (-180, 180].
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f)
				delta -= 360f;
			return delta;
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
			=> SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
			=> SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);

		// Critically damped spring (Game Programming Gems 4, 1.10): omega = 2 / smoothTime, the exponential
		// decay approximated by 1 / (1 + x + 0.48 x^2 + 0.235 x^3); the speed is limited to maxSpeed and the
		// result never overshoots the target.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			change = Clamp(change, -maxChange, maxChange);
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTo - current > 0f == output > originalTo)
			{
				output = originalTo;
				currentVelocity = (output - originalTo) / deltaTime;
			}
			return output;
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
			=> SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
			=> SmoothDampAngle(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			target = current + DeltaAngle(current, target);
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
		}

		// 2D gradient (Perlin) noise, period 256, mapped into 0..1 (0.5 at integer points).
		public static float PerlinNoise(float x, float y)
		{
			// Values come from this file's own permutation table, so they differ from Unity's for
			// the same x and y. Unity's result can also stray slightly outside 0..1, which the
			// final clamp rules out here.
			int xi = FloorToInt(x), yi = FloorToInt(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255;
			yi &= 255;
			float u = Fade(xf), v = Fade(yf);
			float n00 = Grad(Perm[Perm[xi] + yi], xf, yf);
			float n10 = Grad(Perm[Perm[xi + 1] + yi], xf - 1f, yf);
			float n01 = Grad(Perm[Perm[xi] + yi + 1], xf, yf - 1f);
			float n11 = Grad(Perm[Perm[xi + 1] + yi + 1], xf - 1f, yf - 1f);
			float nx0 = n00 + (n10 - n00) * u;
			float nx1 = n01 + (n11 - n01) * u;
			float n = nx0 + (nx1 - nx0) * v;
			// With unit gradients the 2D range is [-sqrt(1/2), sqrt(1/2)].
			return Clamp01(0.5f + n * 0.70710678f);
		}

		static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);

		const float Diag = 0.70710678f;

		static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x;
				case 1: return -x;
				case 2: return y;
				case 3: return -y;
				case 4: return (x + y) * Diag;
				case 5: return (-x + y) * Diag;
				case 6: return (x - y) * Diag;
				default: return (-x - y) * Diag;
			}
		}

		// A fixed permutation of 0..255 (Fisher-Yates with a small LCG), doubled to avoid wrapping.
		static readonly int[] Perm = BuildPermutation();

		static int[] BuildPermutation()
		{
			var p = new int[256];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			uint state = 12345u;
			for (int i = 255; i > 0; i--)
			{
				state = state * 1664525u + 1013904223u;
				int j = (int)((state >> 8) % (uint)(i + 1));
				int t = p[i];
				p[i] = p[j];
				p[j] = t;
			}
			var perm = new int[512];
			for (int i = 0; i < 512; i++)
				perm[i] = p[i & 255];
			return perm;
		}
	}
}
