using System;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.BoundingVolumes
{
	/// <summary>
	/// The ray against ray test, which XNA does not offer.
	/// </summary>
	public partial class Ray
	{
		/// <summary>
		/// The largest distance between two rays that still counts as a hit.
		/// </summary>
		private const float RayTolerance = 1e-4f;

		/// <summary>
		/// Two rays meet when the pieces of them that run <see cref="Length"/> units from their
		/// positions (the ones <see cref="GetCorners"/> describes) come within
		/// <see cref="RayTolerance"/> of each other.
		/// </summary>
		private static bool IntersectsRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			var corners1 = ((Ray)a).GetCorners();
			var corners2 = ((Ray)b).GetCorners();
			var start1 = corners1[0];
			var start2 = corners2[0];
			var segment1 = corners1[1] - start1;
			var segment2 = corners2[1] - start2;
			var offset = start1 - start2;

			var length1 = segment1.LengthSquared();
			var length2 = segment2.LengthSquared();
			var along2 = Vector3.Dot(segment2, offset);
			float s;
			float t;

			// The closest points are start1 + s * segment1 and start2 + t * segment2, with s and t
			// kept within [0, 1]. A ray of no length is a single point.
			if (length1 <= float.Epsilon && length2 <= float.Epsilon)
			{
				s = 0;
				t = 0;
			}
			else if (length1 <= float.Epsilon)
			{
				s = 0;
				t = MathHelper.Clamp(along2 / length2, 0, 1);
			}
			else
			{
				var along1 = Vector3.Dot(segment1, offset);
				if (length2 <= float.Epsilon)
				{
					t = 0;
					s = MathHelper.Clamp(-along1 / length1, 0, 1);
				}
				else
				{
					var cross = Vector3.Dot(segment1, segment2);
					var denominator = length1 * length2 - cross * cross;

					// Parallel rays have no single closest pair, so any s will do; 0 is taken.
					s = denominator > float.Epsilon ? MathHelper.Clamp((cross * along2 - along1 * length2) / denominator, 0, 1) : 0;
					t = (cross * s + along2) / length2;
					if (t < 0)
					{
						t = 0;
						s = MathHelper.Clamp(-along1 / length1, 0, 1);
					}
					else if (t > 1)
					{
						t = 1;
						s = MathHelper.Clamp((cross - along1) / length1, 0, 1);
					}
				}
			}

			var closest1 = start1 + segment1 * s;
			var closest2 = start2 + segment2 * t;
			return Vector3.DistanceSquared(closest1, closest2) <= RayTolerance * RayTolerance;
		}
	}
}
