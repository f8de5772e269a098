/*
 * Static vector math, curve interpolation and random-number helpers built on UnityEngine types.
 * Length, distance and angle helpers all reduce to Dot, with Magnitude as the square root of
 * SqMagnitude. Normalize is the one vector helper that writes its result back through its ref
 * argument. The random helpers come in two groups: one forwards to UnityEngine.Random, the other
 * draws from the shared rand field. That field is null until Init runs, so Init must be called
 * before RandomValueToOtherThread or RandomRangeToOtherThread.
 */
using UnityEngine;
public static class MathFunc
{
	/// <summary>
	/// Shared generator read only by the ToOtherThread methods; null until Init assigns it.
	/// </summary>
	public static System.Random rand;

	public static void				Init() {
		// The seed is the millisecond tick count, so two Init calls within the same tick produce
		// the same sequence.
		rand = new System.Random(System.Environment.TickCount);
	}

	public static Vector2			Normalize(ref Vector2 v) {
		var mag	= Magnitude(ref v);

		// A zero-length vector returns zero and leaves v untouched, which avoids dividing by zero;
		// otherwise v itself is overwritten with the unit vector.
		if (mag == 0) {	return Vector2.zero; }

		return v = v / mag;
	}
	public static Vector3			Normalize(ref Vector3 v) {
		var mag	= Magnitude(ref v);

		if (mag == 0) { return Vector3.zero; }

		return v = v / mag;
	}

	public static float				Magnitude(ref Vector2 v) {
		return Mathf.Sqrt(SqMagnitude(ref v));
	}

	public static float				Magnitude(ref Vector3 v) {
		return Mathf.Sqrt(SqMagnitude(ref v));
	}

	public static float				SqMagnitude(ref Vector2 v) {
		return Dot(ref v, ref v);
	}

	public static float				SqMagnitude(ref Vector3 v) {
		return Dot(ref v, ref v);
	}

	public static float				Distance(ref Vector2 v0, ref Vector2 v1) {
		var v = v0 - v1;
		return Magnitude(ref v);
	}

	public static float				Distance(ref Vector3 v0, ref Vector3 v1) {
		var v = v0 - v1;
		return Magnitude(ref v);
	}

	public static float				SqDistance(ref Vector2 v0, ref Vector2 v1) {
		var v = v0 - v1;
		return Dot(ref v, ref v);
	}

	public static float				SqDistance(ref Vector3 v0, ref Vector3 v1) {
		var v = v0 - v1;
		return Dot(ref v, ref v);
	}

	public static float				Dot(ref Vector2 v0, ref Vector2 v1) {
		return v0.x * v1.x + v0.y * v1.y;
	}

	public static float				Dot(ref Vector3 v0, ref Vector3 v1) {
		return v0.x * v1.x + v0.y * v1.y + v0.z * v1.z;
	}

	/// <summary>
	/// Not clamped: s outside 0..1 extrapolates, e.g. src 0, dst 10, s 1.5 gives 15.
	/// </summary>
	public static Vector2			Lerp(ref Vector2 src, ref Vector2 dst, float s) {
		var v = dst - src;
		v *= s;
		v += src;
		return v;
	}

	public static Vector3			Lerp(ref Vector3 src, ref Vector3 dst, float s) {
		var v = dst - src;
		v *= s;
		v += src;
		return v;
	}

	/// <summary>
	/// Triangle wave with period 2*len: even segments rise from 0 to len, odd segments fall back.
	/// E.g. len 2, t 3: tt 1.5, nn 0.5, segment 1 is odd, so the result is Lerp(0, 2, 0.5) = 1.
	/// </summary>
	public static float				PingPong(float t, float len) {
		var tt = t / len;
		var nn = tt - (int)tt;
		if ((int)tt % 2 == 0) {
			return Mathf.Lerp(0.0f, len, nn);
		} else {
			return Mathf.Lerp(0.0f, len, 1.0f - nn);
		}
	}

	public static float				Angle(ref Vector2 dir0, ref Vector2 dir1) {
		var cosAngle	= Dot(ref dir0, ref dir1) / (Magnitude(ref dir0) * Magnitude(ref dir1));
		// Rounding can push the cosine slightly past ±1, and Acos would then return NaN, so it is
		// clamped first; the result is in radians from 0 to π.
		cosAngle		= Mathf.Max(cosAngle, -1.0f);
		cosAngle		= Mathf.Min(cosAngle, 1.0f);
		var ret			= Mathf.Acos(cosAngle);
		if (float.IsNaN(ret)) return 0;
		return ret;
	}

	public static float				AngleDeg(ref Vector2 dir0, ref Vector2 dir1) {
		return Angle(ref dir0, ref dir1) * Mathf.Rad2Deg;
	}

	public static float				Angle(ref Vector3 dir0, ref Vector3 dir1) {
		var cosAngle	= Dot(ref dir0, ref dir1) / (Magnitude(ref dir0) * Magnitude(ref dir1));
		cosAngle		= Mathf.Max(cosAngle, -1.0f);
		cosAngle		= Mathf.Min(cosAngle, 1.0f);
		var ret			= Mathf.Acos(cosAngle);
		if (float.IsNaN(ret)) return 0;
		return ret;
	}

	public static float				AngleDeg(ref Vector3 dir0, ref Vector3 dir1) {
		return Angle(ref dir0, ref dir1) * Mathf.Rad2Deg;
	}
	/// <summary>
	/// Skips dividing by the magnitudes, so both inputs must already be unit length; otherwise the
	/// dot is not a cosine and the clamp distorts the angle.
	/// </summary>
	public static float				AngleFast(ref Vector2 nDir0, ref Vector2 nDir1) {
		var cosAngle	= Dot(ref nDir0, ref nDir1);
		cosAngle		= Mathf.Max(cosAngle, -1.0f);
		cosAngle		= Mathf.Min(cosAngle, 1.0f);
		var ret			= Mathf.Acos(cosAngle);
		if (float.IsNaN(ret)) return 0;
		return ret;
	}

	public static float				AngleDegFast(ref Vector2 nDir0, ref Vector2 nDir1) {
		return AngleFast(ref nDir0, ref nDir1) * Mathf.Rad2Deg;
	}

	public static float				AngleFast(ref Vector3 nDir0, ref Vector3 nDir1) {
		var cosAngle	= Dot(ref nDir0, ref nDir1);
		cosAngle		= Mathf.Max(cosAngle, -1.0f);
		cosAngle		= Mathf.Min(cosAngle, 1.0f);
		var ret			= Mathf.Acos(cosAngle);
		if (float.IsNaN(ret)) return 0;
		return ret;
	}

	public static float				AngleDegFast(ref Vector3 nDir0, ref Vector3 nDir1)        {
		return AngleFast(ref nDir0, ref nDir1) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Heading about Y in radians, measured from +Z toward +X; e.g. (1,0,0) gives π/2.
	/// </summary>
	public static float				AngleY(ref Vector3 dir) {
		return Mathf.Atan2(dir.x, dir.z);
	}

	public static float				AngleDegY(ref Vector3 dir) {
		return Mathf.Atan2(dir.x, dir.z) * (180 / Mathf.PI);
	}

	// calc digits
	public static void				CalcDigits(int cnt, out int digitCnt, ref int[] digits) {
		// Writes decimal digits least significant first, e.g. 305 gives {5,0,3} and digitCnt 3,
		// then zero-fills the rest of the array. Zero or negative cnt gives digitCnt 0 and all
		// zeros. digits must be long enough to hold every digit, or the indexing throws.
		var t = cnt; int i = 0;
		while (t > 0) {
			digits[i++] = t % 10;
			t /= 10;
		}
		digitCnt = i;
		for (; i < digits.Length; ++i) {
			digits[i] = 0;
		}
	}

	public static void				Swap(ref float f1, ref float f2) {
		var tmp = f1;
		f1 = f2;
		f2 = tmp;
	}

	public static void				Swap(ref int n1, ref int n2) {
		var tmp = n1;
		n1 = n2;
		n2 = tmp;
	}

	public static void				CatmullRom(out float Result, float[] Source, float Rate) {
		// Uniform Catmull-Rom between Source[1] and Source[2], with Source[0] and Source[3] as the
		// outer neighbours. At Rate 0 only c1 = 2 is nonzero, so after halving the result is
		// Source[1]. At Rate 1 only c2 = 2 is nonzero, giving Source[2]. Source needs at least
		// four elements.
		var t2 = Rate * Rate;
		var t3 = t2 * Rate;
		var c0 = -t3 + 2 * t2 - Rate;
		var c1 = 3 * t3 - 5 * t2 + 2;
		var c2 = -3 * t3 + 4 * t2 + Rate;
		var c3 = t3 - t2;
		Result = (c0 * Source[0] + c1 * Source[1] + c2 * Source[2] + c3 * Source[3]) * 0.5f;

	}
	public static void				CatmullRom(out Vector2 Result, Vector2[] Source, float Rate) {
		// Same weights as the float overload, applied per component.
		var t2 = Rate * Rate;
		var t3 = t2 * Rate;
		var c0 = -t3 + 2 * t2 - Rate;
		var c1 = 3 * t3 - 5 * t2 + 2;
		var c2 = -3 * t3 + 4 * t2 + Rate;
		var c3 = t3 - t2;
		Result.x = (c0 * Source[0].x + c1 * Source[1].x + c2 * Source[2].x + c3 * Source[3].x) * 0.5f;
		Result.y = (c0 * Source[0].y + c1 * Source[1].y + c2 * Source[2].y + c3 * Source[3].y) * 0.5f;
	}
	public static void				CatmullRom(out Vector3 Result, Vector3[] Source, float Rate) {
		var t2 = Rate * Rate;
		var t3 = t2 * Rate;
		var c0 = -t3 + 2 * t2 - Rate;
		var c1 = 3 * t3 - 5 * t2 + 2;
		var c2 = -3 * t3 + 4 * t2 + Rate;
		var c3 = t3 - t2;
		Result.x = (c0 * Source[0].x + c1 * Source[1].x + c2 * Source[2].x + c3 * Source[3].x) * 0.5f;
		Result.y = (c0 * Source[0].y + c1 * Source[1].y + c2 * Source[2].y + c3 * Source[3].y) * 0.5f;
		Result.z = (c0 * Source[0].z + c1 * Source[1].z + c2 * Source[2].z + c3 * Source[3].z) * 0.5f;
	}
	public static void				CatmullRom(out Vector4 Result, Vector4[] Source, float Rate) {
		var t2 = Rate * Rate;
		var t3 = t2 * Rate;
		var c0 = -t3 + 2 * t2 - Rate;
		var c1 = 3 * t3 - 5 * t2 + 2;
		var c2 = -3 * t3 + 4 * t2 + Rate;
		var c3 = t3 - t2;
		Result.x = (c0 * Source[0].x + c1 * Source[1].x + c2 * Source[2].x + c3 * Source[3].x) * 0.5f;
		Result.y = (c0 * Source[0].y + c1 * Source[1].y + c2 * Source[2].y + c3 * Source[3].y) * 0.5f;
		Result.z = (c0 * Source[0].z + c1 * Source[1].z + c2 * Source[2].z + c3 * Source[3].z) * 0.5f;
		Result.w = (c0 * Source[0].w + c1 * Source[1].w + c2 * Source[2].w + c3 * Source[3].w) * 0.5f;
	}

	public static Vector2			Bezier(Vector2 st, Vector2 ed, Vector2 pt, float t) {
		Vector2 ret;

		// Quadratic Bezier from st to ed with pt as the control point; note that ed comes before
		// pt in the arguments. At t 0.5 the weights are 0.25, 0.5, 0.25.
		ret.x = st.x * (1 - t) * (1 - t) + 2 * pt.x * t * (1 - t) + ed.x * t * t;
		ret.y = st.y * (1 - t) * (1 - t) + 2 * pt.y * t * (1 - t) + ed.y * t * t;

		return ret;
	}

	public static Vector2			BezierTangent(Vector2 st, Vector2 ed, Vector2 pt, float t) {
		Vector2 tan;

		// Derivative of the quadratic above with the same argument order; it is not normalized, so
		// its length grows with the curve's span.
		tan.x = -2 * st.x * (1 - t) + 2 * pt.x * (1 - 2 * t) + 2 * ed.x * t;
		tan.y = -2 * st.y * (1 - t) + 2 * pt.y * (1 - 2 * t) + 2 * ed.y * t;

		return tan;
	}

	public static Vector2			Bezier(Vector2 st, Vector2 ed, Vector2 pt, Vector2 pt2, float t) {
		Vector2 ret;

		// Cubic Bezier where pt pulls near st and pt2 pulls near ed; at t 0 it returns st and at t
		// 1 it returns ed.
		ret.x = st.x * (1 - t) * (1 - t) * (1 - t) + 3 * pt.x * t * (1 - t) * (1 - t) + 3 * pt2.x * t * t * (1 - t) + ed.x * t * t * t;
		ret.y = st.y * (1 - t) * (1 - t) * (1 - t) + 3 * pt.y * t * (1 - t) * (1 - t) + 3 * pt2.y * t * t * (1 - t) + ed.y * t * t * t;

		return ret;
	}

	public static float RandomValue() {
		return UnityEngine.Random.value;
	}

	public static int RandomRange(int min, int max) {
		// Unity's int Range excludes max, so adding 1 makes max inclusive: RandomRange(1, 6)
		// returns 1 through 6.
		return UnityEngine.Random.Range(min, max + 1);
	}

	public static float RandomRange(float min, float max) {
		return UnityEngine.Random.Range(min, max);
	}

	public static float RandomValueToOtherThread() {
		// Draws from the shared System.Random rather than UnityEngine.Random; the value lies in
		// [0, 1).
		float randomValue = (float)rand.NextDouble();
		return randomValue;
	}

	public static int RandomRangeToOtherThread(int min, int max) {
		int randomValue = rand.Next();
		// Folds the non-negative Next() value into min..max inclusive; e.g. min 2, max 4 gives a
		// span of 3, so a draw of 10 becomes 10 % 3 + 2 = 3.
		randomValue = (randomValue % (max - min + 1)) + min;
		return randomValue;
	}
}
