/*
 * Wraps an XNA BoundingFrustum as a BoundingVolume so it can take part in the framework's
 * type-pair dispatch for containment, intersection and merging. The static constructor registers
 * one delegate per partner type for each operation. Each delegate casts its two arguments and
 * forwards to the XNA frustum or to the partner's own merge. Plane, matrix, corner, equality and
 * hashing members all defer to the wrapped frustum.
 */
using TalriTia.Net.Annotations;
using TalriTia.Net.Diagnostics;
using Microsoft.Xna.Framework;

namespace CYVEREX.Framework.BoundingVolumes
{
	public class Frustum : BoundingVolume
	{
		private readonly BoundingFrustum frustum;


		/// <summary>
		/// Runs before the type is first used, so every Frustum pairing is registered before any
		/// dispatch on a Frustum; in each pairing the Frustum is the first argument, a, and the
		/// partner the second, b.
		/// </summary>
		static Frustum()
		{
			RegisterContainsDelegate<Frustum, Box>(ContainsBox);
			RegisterContainsDelegate<Frustum, Frustum>(ContainsFrustum);
			RegisterContainsDelegate<Frustum, Sphere>(ContainsSphere);
			RegisterContainsDelegate<Frustum, Plane>(ContainsPlane);
			RegisterContainsDelegate<Frustum, Ray>(ContainsRay);

			RegisterIntersectsDelegate<Frustum, Box>(IntersectsBox);
			RegisterIntersectsDelegate<Frustum, Frustum>(IntersectsFrustum);
			RegisterIntersectsDelegate<Frustum, Sphere>(IntersectsSphere);
			RegisterIntersectsDelegate<Frustum, Plane>(IntersectsPlane);
			RegisterIntersectsDelegate<Frustum, Ray>(IntersectsRay);

			RegisterMergeDelegate<Frustum, Box>(MergeBox);
			RegisterMergeDelegate<Frustum, Frustum>(MergeFrustum);
			RegisterMergeDelegate<Frustum, Sphere>(MergeSphere);
			RegisterMergeDelegate<Frustum, Plane>(MergePlane);
			RegisterMergeDelegate<Frustum, Ray>(MergeRay);
		}

		public Frustum(Matrix value)
		{
			frustum = new BoundingFrustum(value);
		}


		public static int CornerCount
		{
			get
			{
				return BoundingFrustum.CornerCount;
			}
		}

		/// <summary>
		/// Each plane property builds a new Plane wrapper from a copy of the XNA plane on every
		/// read, so changing the result does not alter this frustum.
		/// </summary>
		public Plane Bottom
		{
			get
			{
				return new Plane(frustum.Bottom);
			}
		}

		public Plane Far
		{
			get
			{
				return new Plane(frustum.Far);
			}
		}

		public Plane Left
		{
			get
			{
				return new Plane(frustum.Left);
			}
		}

		/// <summary>
		/// Setting the matrix changes the wrapped XNA frustum in place, so anyone holding
		/// XnaBoundingFrustum sees the new planes, and equality and hash code follow it.
		/// </summary>
		public Matrix Matrix
		{
			get
			{
				return frustum.Matrix;
			}
			set
			{
				frustum.Matrix = value;
			}
		}

		public Plane Near
		{
			get
			{
				return new Plane(frustum.Near);
			}
		}

		public Plane Right
		{
			get
			{
				return new Plane(frustum.Right);
			}
		}

		public Plane Top
		{
			get
			{
				return new Plane(frustum.Top);
			}
		}

		public BoundingFrustum XnaBoundingFrustum
		{
			get
			{
				return frustum;
			}
		}
		

		/// <summary>
		/// Goes through the static object.Equals, which is true when both are null, false when only
		/// one is, and otherwise calls Equals(object).
		/// </summary>
		public static bool operator ==([NotNull] Frustum frustum1, [NotNull] Frustum frustum2)
		{
			return Equals(frustum1, frustum2);
		}

		public static bool operator !=([NotNull] Frustum frustum1, [NotNull] Frustum frustum2)
		{
			return !Equals(frustum1, frustum2);
		}
		
		public bool Equals([CanBeNull] Frustum other)
		{
			if(ReferenceEquals(this, other))
			{
				return true;
			}

			if(other != null)
			{
				return frustum.Equals(other.XnaBoundingFrustum);
			}

			return false;
		}

		/// <summary>
		/// Anything that is not a Frustum, null included, becomes null through the as cast and
		/// compares unequal.
		/// </summary>
		public override bool Equals([NotNull] object obj)
		{
			return Equals(obj as Frustum);
		}

		public Vector3[] GetCorners()
		{
			return frustum.GetCorners();
		}

		/// <summary>
		/// Fills a caller-supplied array instead of allocating one; it must hold at least
		/// CornerCount entries.
		/// </summary>
		public void GetCorners([NotNull] Vector3[] corners)
		{
			frustum.GetCorners(corners);
		}

		public override int GetHashCode()
		{
			return frustum.GetHashCode();
		}

		public override string ToString()
		{
			return frustum.ToString();
		}

		

		// ReSharper disable InconsistentNaming

		private static ContainmentType ContainsBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum) a).XnaBoundingFrustum.Contains(((Box) b).GetBoundingBox());
		}

		private static ContainmentType ContainsFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum) a).XnaBoundingFrustum.Contains(((Frustum) b).XnaBoundingFrustum);
		}

		/// <summary>
		/// Planes and rays are never reported as contained: the result is Intersects when the
		/// intersection test passes, otherwise Disjoint.
		/// </summary>
		private static ContainmentType ContainsPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			if(IntersectsPlane(a, b))
			{
				return ContainmentType.Intersects;
			}

			return ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			if(IntersectsRay(a, b))
			{
				return ContainmentType.Intersects;
			}

			return ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum)a).XnaBoundingFrustum.Contains(((Sphere) b).GetBoundingSphere());
		}

		private static bool IntersectsBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum) a).XnaBoundingFrustum.Intersects(((Box) b).GetBoundingBox());
		}

		private static bool IntersectsFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum) a).XnaBoundingFrustum.Intersects(((Frustum) b).XnaBoundingFrustum);
		}

		private static bool IntersectsPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// Only a plane that cuts through the frustum counts; one lying wholly in front of or
			// behind it gives false.
			return ((Frustum) a).XnaBoundingFrustum.Intersects(((Plane) b).ToNativePlane()) == PlaneIntersectionType.Intersecting;
		}

		private static bool IntersectsRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// The XNA test yields a nullable distance, which has a value only when the ray meets
			// the frustum.
			return ((Frustum) a).XnaBoundingFrustum.Intersects(((Ray) b).XnaRay).HasValue;
		}

		private static bool IntersectsSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return ((Frustum) a).XnaBoundingFrustum.Intersects(((Sphere) b).GetBoundingSphere());
		}

		/// <summary>
		/// For box and sphere the operands are swapped, so the partner type's merge with a Frustum
		/// decides the result.
		/// </summary>
		private static BoundingVolume MergeBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return b.Merge(a);
		}

		private static BoundingVolume MergeFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// Approximates the frustum by the box around its eight corners and merges that box
			// with b.
			return Box.CreateFromPoints(((Frustum) a).GetCorners()).Merge(b);
		}

		private static BoundingVolume MergePlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return Box.CreateFromPoints(((Frustum) a).GetCorners()).Merge(b);
		}

		private static BoundingVolume MergeRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return Box.CreateFromPoints(((Frustum) a).GetCorners()).Merge(b);
		}

		private static BoundingVolume MergeSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return b.Merge(a);
		}

		// ReSharper restore InconsistentNaming
	}
}
