/*
 * Wraps an XNA ray in a bounding volume whose Position, Direction and Length are dependency
 * properties, adding a finite length that the XNA ray lacks. The static constructor registers
 * per-type handlers for containment, intersection and merging. Those handlers cast the operands
 * back to concrete types and defer to XNA intersection tests or to Box merging. Initialize binds
 * the property values to the wrapped ray, and the change handlers keep that ray in step with later
 * edits and raise OnChanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CYVEREX.Framework.Bindings;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.BoundingVolumes
{
	/// <summary>
	/// Represents a Ray.
	/// </summary>
	public partial class Ray : BoundingVolume
	{
		/// <summary>
		/// Identifies the <see cref="Direction"/> dependency property.
		/// </summary>
		[NotNull]
		public static readonly DependencyProperty<Vector3> DirectionProperty = DependencyProperty.Register<Vector3>(ResourceStrings.LoadString(-998828589), typeof(Ray));

		/// <summary>
		/// Identifies the <see cref="Length"/> dependency property.
		/// </summary>
		[NotNull]
		public static readonly DependencyProperty<float> LengthProperty = DependencyProperty.Register<float>(ResourceStrings.LoadString(-998828605), typeof(Ray), delegate { return 1f; });

		/// <summary>
		/// Identifies the <see cref="Position"/> dependency property.
		/// </summary>
		[NotNull]
		public static readonly DependencyProperty<Vector3> PositionProperty = DependencyProperty.Register<Vector3>(ResourceStrings.LoadString(-998828144), typeof(Ray));

		/// <summary>
		/// The <see cref="Direction"/> value.
		/// </summary>
		[NotNull]
		private DependencyPropertyValue<Vector3> direction;

		/// <summary>
		/// The <see cref="Length"/> value.
		/// </summary>
		[NotNull]
		private DependencyPropertyValue<float> length;

		/// <summary>
		/// The <see cref="Position"/> value.
		/// </summary>
		[NotNull]
		private DependencyPropertyValue<Vector3> position;

		/// <summary>
		/// The ray.
		/// </summary>
		private Microsoft.Xna.Framework.Ray ray;

		[SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "not only variables are being initialized here.")]
		static Ray()
		{
			// Pairs Ray, as the first volume, with each other volume type, so each operation gets
			// a static handler keyed on the two types.
			RegisterContainsDelegate<Ray, Box>(ContainsBox);
			RegisterContainsDelegate<Ray, Frustum>(ContainsFrustum);
			RegisterContainsDelegate<Ray, Plane>(ContainsPlane);
			RegisterContainsDelegate<Ray, Ray>(ContainsRay);
			RegisterContainsDelegate<Ray, Sphere>(ContainsSphere);

			RegisterIntersectsDelegate<Ray, Box>(IntersectsBox);
			RegisterIntersectsDelegate<Ray, Frustum>(IntersectsFrustum);
			RegisterIntersectsDelegate<Ray, Plane>(IntersectsPlane);
			RegisterIntersectsDelegate<Ray, Ray>(IntersectsRay);
			RegisterIntersectsDelegate<Ray, Sphere>(IntersectsSphere);

			RegisterMergeDelegate<Ray, Box>(MergeBox);
			RegisterMergeDelegate<Ray, Frustum>(MergeFrustum);
			RegisterMergeDelegate<Ray, Plane>(MergePlane);
			RegisterMergeDelegate<Ray, Ray>(MergeRay);
			RegisterMergeDelegate<Ray, Sphere>(MergeSphere);
		}

		#region Constructors

		public Ray(Vector3 position, Vector3 direction, float length)
		{
			// The XNA ray must exist before Initialize, because Initialize copies its position and
			// direction into the dependency properties.
			ray = new Microsoft.Xna.Framework.Ray(position, direction);

			Initialize();

			// Set after Initialize, so the length handler is attached and this assignment calls
			// OnChanged; Length is not stored in the XNA ray.
			Length = length;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the direction.
		/// </summary>
		/// <value>The direction.</value>
		public Vector3 Direction
		{
			get { return direction.Value; }
			set { direction.Value = value; }
		}

		/// <summary>
		/// Gets or sets the length.
		/// </summary>
		/// <value>The length.</value>
		public float Length
		{
			get { return length.Value; }
			set { length.Value = value; }
		}

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public Vector3 Position
		{
			get { return position.Value; }
			set { position.Value = value; }
		}

		/// <summary>
		/// Gets the Xna ray.
		/// </summary>
		/// <value>The Xna ray.</value>
		public Microsoft.Xna.Framework.Ray XnaRay
		{
			// Holds position and direction only; Length is not part of it, so callers using it
			// directly get an unbounded ray.
			get { return ray; }
		}

		#endregion

		#region Operator overloads

		public static bool operator ==([NotNull] Ray ray1, [NotNull] Ray ray2)
		{
			// Static object.Equals handles null operands and same references before calling the
			// virtual Equals.
			return Equals(ray1, ray2);
		}

		public static bool operator !=([NotNull] Ray ray1, [NotNull] Ray ray2)
		{
			return !Equals(ray1, ray2);
		}

		#endregion

		#region Methods

		public bool Equals([CanBeNull] Ray other)
		{
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			// This goes through the overloaded != operator; when other is not null, object.Equals
			// returns false without calling back into this method.
			if (other != null)
			{
				// Two rays with the same XNA ray but different lengths are not equal, matching the
				// length term in GetHashCode.
				return ray.Equals(other.ray) && Length == other.Length;
			}
			return false;
		}

		public override bool Equals([NotNull] object obj)
		{
			return Equals(obj as Ray);
		}

		public Vector3[] GetCorners()
		{
			Vector3 vector = ray.Direction;
			// Normalizing a copy makes the second point lie exactly Length units from the start;
			// for example, position (0,0,0), direction (0,0,2) and Length 5 give (0,0,5).
			vector.Normalize();
			return new Vector3[] { ray.Position, ray.Position + vector * Length };
		}

		public override int GetHashCode()
		{
			return ray.GetHashCode() + Length.GetHashCode();
		}

		public override string ToString()
		{
			return ray.ToString();
		}

		#endregion

		private static ContainmentType ContainsBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// A ray has no volume, so these handlers report only Intersects or Disjoint and never
			// Contains.
			return IntersectsBox(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return IntersectsFrustum(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return IntersectsPlane(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return IntersectsRay(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
		}

		private static ContainmentType ContainsSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return IntersectsSphere(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
		}

		private static bool IntersectsBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			Ray ray = (Ray)a;
			float? distance = ray.XnaRay.Intersects(((Box)b).GetBoundingBox());
			// A null distance makes the lifted comparison false, so a miss returns false; a hit at
			// 3 with Length 5 returns true, and a hit exactly at Length returns false.
			return distance < ray.Length && distance.HasValue;
		}

		private static bool IntersectsFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			Ray ray = (Ray)a;
			// MonoGame tests a ray against a frustum from the frustum's side only.
			float? distance = ((Frustum)b).XnaBoundingFrustum.Intersects(ray.XnaRay);
			return distance < ray.Length && distance.HasValue;
		}

		private static bool IntersectsPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			Ray ray = (Ray)a;
			float? distance = ray.XnaRay.Intersects(((Plane)b).ToNativePlane());
			return distance < ray.Length && distance.HasValue;
		}

		private static bool IntersectsSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			Ray ray = (Ray)a;
			float? distance = ray.XnaRay.Intersects(((Sphere)b).GetBoundingSphere());
			return distance < ray.Length && distance.HasValue;
		}

		[NotNull]
		private static BoundingVolume MergeBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// Hands the merge to the box, passing the ray as its argument, so the box type's merge
			// logic produces the result.
			return b.Merge(a);
		}

		[NotNull]
		private static BoundingVolume MergeFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			// Replaces the ray by the box spanning its start and end points, then merges that box
			// with the other volume.
			return
				Box.CreateFromPoints(
					((Ray)a).GetCorners()
					).Merge(b);
		}

		[NotNull]
		private static BoundingVolume MergePlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return
				Box.CreateFromPoints(
					((Ray)a).GetCorners()
					).Merge(b);
		}

		[NotNull]
		private static BoundingVolume MergeRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return
				Box.CreateFromPoints(
					((Ray)a).GetCorners()
					).Merge(b);
		}

		[NotNull]
		private static BoundingVolume MergeSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{
			return b.Merge(a);
		}

		private void Initialize()
		{
			// Fetches the property value holders that the Position, Direction and Length accessors
			// read and write.
			position = GetDependencyPropertyValue(PositionProperty);
			direction = GetDependencyPropertyValue(DirectionProperty);
			length = GetDependencyPropertyValue(LengthProperty);

			// These copies run before the handlers below are attached, so they raise no OnChanged
			// and do not write back into the ray.
			Position = ray.Position;
			Direction = ray.Direction;

			// From here on, each property change calls a handler that updates the XNA ray where
			// needed and notifies listeners.
			position.AddChangingHandler(OnChangedPosition);
			direction.AddChangingHandler(OnChangedDirection);
			length.AddChangingHandler(OnChangedLength);
		}

		#region Private methods

		private void OnChangedDirection(ref Vector3 value)
		{
			ray.Direction = value; OnChanged();
		}

		private void OnChangedLength(ref float value)
		{
			// Length lives only in the dependency property, so there is no ray field to update;
			// the change is still reported.
			OnChanged(); return;
		}

		private void OnChangedPosition(ref Vector3 value)
		{
			ray.Position = value; OnChanged();
		}

		#endregion
	}
}
