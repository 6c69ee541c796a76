/*
 * Maps a progress value, normally 0..1, to an eased progress. Every function matches
 * TransitionFunction, so a caller can hold one by reference. easeInBounce mirrors easeOutBounce,
 * and Bounce.easeOut forwards to easeOutBounce.
 */
using System;

namespace Fx
{
	/// <summary>
	/// Easing functions over progress 0..1; each gives 0 at 0 and 1 at 1.
	/// </summary>
	public static class Transitions
	{
		public delegate float TransitionFunction(float t);

		public static float linear(float t)
		{
			return t;
		}

		public static float easeIn(float t)
		{
			return t * t;
		}

		public static float easeOut(float t)
		{
			return t * (2f - t);
		}

		public static float easeInOut(float t)
		{
			// The two halves meet at t = 0.5: 2 * 0.25 = 0.5 on the left, and -1 + (4 - 1) * 0.5 =
			// 0.5 on the right.
			return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
		}

		public static float easeOutBounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			// Four parabolas share the curvature n, which equals d squared. In the expression n *
			// (t -= x) * t, the assignment runs before the second t is read. At t = 1 the last
			// branch gives 7.5625 * (0.125 / 2.75)^2 + 0.984375 = 0.015625 + 0.984375 = 1.
			if (t < 1f / d)
				return n * t * t;
			if (t < 2f / d)
				return n * (t -= 1.5f / d) * t + 0.75f;
			if (t < 2.5f / d)
				return n * (t -= 2.25f / d) * t + 0.9375f;
			return n * (t -= 2.625f / d) * t + 0.984375f;
		}

		public static float easeInBounce(float t)
		{
			return 1f - easeOutBounce(1f - t);
		}

		/// <summary>
		/// Overshoots past 1 near the end, then settles.
		/// </summary>
		public static float easeOutBack(float t)
		{
			const float s = 1.70158f;
			// Shifting t by one makes the cubic end at 1: at t = 1 the shifted value is 0 and the
			// result is 1. At t = 0 it gives -(s + 1) + s + 1 = 0.
			t -= 1f;
			return t * t * ((s + 1f) * t + s) + 1f;
		}

		public static float easeOutElastic(float t)
		{
			// Without this clamp, t = 1 would give 1 + 2^-10 * sin(0.925 * 2π / 0.3), about
			// 1.000488. So values at or past each end are pinned to exactly 0 or 1.
			if (t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * (2 * Math.PI) / 0.3f)) + 1f;
		}

		public static class Bounce
		{
			public static float easeOut(float t)
			{
				return easeOutBounce(t);
			}
		}
	}
}
