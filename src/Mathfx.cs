using UnityEngine;

public class Mathfx {

	/// <summary>
	/// The point of the segment from lineStart to lineEnd nearest to point; lineStart when both ends meet.
	/// </summary>
	public static Vector2 NearestPointStrict(Vector2 lineStart, Vector2 lineEnd, Vector2 point){
		Vector2 line = lineEnd - lineStart;
		float lengthSquared = line.sqrMagnitude;
		if (lengthSquared == 0f) {
			return lineStart;
		}
		float t = Mathf.Clamp01(Vector2.Dot(point - lineStart, line) / lengthSquared);
		return lineStart + line * t;
	}

	/// <summary>
	/// Brush weight: 1 at the centre, still above 0.01 at nine tenths of the radius and below it at the edge.
	/// </summary>
	public static float GaussFalloff(float distance, float inRadius){
		float d = distance / inRadius;
		return Mathf.Exp(-5f * d * d);
	}
}
