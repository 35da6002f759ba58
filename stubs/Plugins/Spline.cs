// Stand-in for the Spline / easing utility that moves the preview camera: a Catmull-Rom path through the given transforms, walked at constant speed (arc length), with the path's rotations blended at the current point.
using UnityEngine;

public enum EasingType
{
	EaseOutQuad
}

public static class Spline
{
	public class Path
	{
		public Vector3[] points;
		public Quaternion[] rotations;

		public static implicit operator Path(Transform[] transforms)
		{
			Path path = new Path();
			path.points = new Vector3[transforms.Length];
			path.rotations = new Quaternion[transforms.Length];
			for (int i = 0; i < transforms.Length; i++)
			{
				path.points[i] = transforms[i].position;
				path.rotations[i] = transforms[i].rotation;
			}
			return path;
		}
	}

	private const int samplesPerSegment = 20;

	// Where the last InterpConstantSpeed call ended: segment index and the fraction inside it.
	private static int currentSegment;
	private static float currentFraction;

	// t in 0..1 along the whole path. The easing type gives the curve (quadratic); easeIn / easeOut say at which ends it applies.
	public static Vector3 InterpConstantSpeed(Path path, float t, EasingType ease, bool easeIn, bool easeOut)
	{
		t = Ease(Mathf.Clamp01(t), ease, easeIn, easeOut);
		Vector3[] p = path.points;
		int segments = p.Length - 1;
		if (segments < 1)
		{
			currentSegment = 0;
			currentFraction = 0f;
			return p[0];
		}

		float[] length = new float[segments * samplesPerSegment + 1];
		Vector3 previous = p[0];
		for (int s = 0; s < segments; s++)
		{
			for (int k = 1; k <= samplesPerSegment; k++)
			{
				Vector3 point = pointOn(p, s, (float)k / samplesPerSegment);
				int i = s * samplesPerSegment + k;
				length[i] = length[i - 1] + Vector3.Distance(previous, point);
				previous = point;
			}
		}

		float target = t * length[length.Length - 1];
		int j = 1;
		while (j < length.Length - 1 && length[j] < target) j++;
		float piece = length[j] - length[j - 1];
		float between = piece > 0f ? (target - length[j - 1]) / piece : 0f;
		float along = (j - 1 + between) / samplesPerSegment;
		currentSegment = Mathf.Min((int)along, segments - 1);
		currentFraction = along - currentSegment;
		return pointOn(p, currentSegment, currentFraction);
	}

	public static Quaternion GetCurrentRotation(Path path)
	{
		Quaternion[] r = path.rotations;
		if (r.Length < 2) return r[0];
		int s = Mathf.Min(currentSegment, r.Length - 2);
		return Quaternion.Lerp(r[s], r[s + 1], currentFraction);
	}

	private static float Ease(float t, EasingType ease, bool easeIn, bool easeOut)
	{
		if (easeIn && easeOut) return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		if (easeOut) return 1f - (1f - t) * (1f - t);
		if (easeIn) return t * t;
		return t;
	}

	// Catmull-Rom between p[s] and p[s+1]; the end points are repeated beyond the ends.
	private static Vector3 pointOn(Vector3[] p, int s, float u)
	{
		Vector3 p0 = p[Mathf.Max(s - 1, 0)];
		Vector3 p1 = p[s];
		Vector3 p2 = p[s + 1];
		Vector3 p3 = p[Mathf.Min(s + 2, p.Length - 1)];
		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((2f * p1) + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}
}
