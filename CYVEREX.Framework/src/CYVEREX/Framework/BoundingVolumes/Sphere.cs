using System;
using System.Collections.Generic;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.BoundingVolumes
{

	/// <summary>
	/// Sphere shape.
	/// </summary>
	public class Sphere : BoundingVolume
	{ // Sphere

		#region Fields

		/// <summary>
		/// The position property.
		/// </summary>
		public static readonly DependencyProperty<Vector3> PositionProperty = DependencyProperty.Register(							
			name: "Position",
			ownerType: typeof(Sphere),
			defaultValue: () => Vector3.Zero
		);

		/// <summary>
		/// The radius property.
		/// </summary>
		public static readonly DependencyProperty<float> RadiusProperty = DependencyProperty.Register(							
			name: "Radius",
			ownerType: typeof(Sphere),
			defaultValue: () => 0.0f
		);

		/// <summary>
		/// Value of the position property.
		/// </summary>
		private DependencyPropertyValue<Vector3> positionPropertyValue;

		/// <summary>
		/// Value of the radius property.
		/// </summary>
		private DependencyPropertyValue<float> radiusPropertyValue;

		/// <summary>
		/// The XNA bounding sphere instance.
		/// </summary>
		private BoundingSphere xnaBoundingSphere;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes static members of the <see cref="Sphere"/> class.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "not only variables are being initialized here.")]
		static Sphere()
		{ // cctor
			// These tables dispatch on the type pair with Sphere first. The static constructor
			// fills them before any Sphere is used, so each private handler is called only with
			// the types it was registered for.
			RegisterContainsDelegate<Sphere, Box>(ContainsSphereBox);
			RegisterContainsDelegate<Sphere, Frustum>(ContainsSphereFrustum);
			RegisterContainsDelegate<Sphere, Sphere>(ContainsSphereSphere);
			RegisterContainsDelegate<Sphere, Ray>(ContainsSphereRay);
			RegisterContainsDelegate<Sphere, Plane>(ContainsSpherePlane);

			RegisterIntersectsDelegate<Sphere, Box>(IntersectsSphereBox);
			RegisterIntersectsDelegate<Sphere, Frustum>(IntersectsSphereFrustum);
			RegisterIntersectsDelegate<Sphere, Sphere>(IntersectsSphereSphere);
			RegisterIntersectsDelegate<Sphere, Ray>(IntersectsSphereRay);
			RegisterIntersectsDelegate<Sphere, Plane>(IntersectsSpherePlane);

			RegisterMergeDelegate<Sphere, Box>(MergeSphereBox);
			RegisterMergeDelegate<Sphere, Frustum>(MergeSphereFrustum);
			RegisterMergeDelegate<Sphere, Sphere>(MergeSphereSphere);
			RegisterMergeDelegate<Sphere, Ray>(MergeSphereRay);
			RegisterMergeDelegate<Sphere, Plane>(MergeSpherePlane);
		} // Sphere

		/// <summary>
		/// Initializes a new instance of the <see cref="Sphere"/> class.
		/// </summary>
		/// <param name="center">The sphere's center.</param>
		/// <param name="radius">The sphere's radius.</param>
		public Sphere(Vector3 center, float radius)
		{ // .ctor
			// The struct must exist before Initialize, because Initialize copies its center and
			// radius into the bindable properties.
			xnaBoundingSphere = new BoundingSphere(center, radius);
			Initialize();
		} // Sphere
		#endregion Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Sphere"/> class.
		/// </summary>
		/// <param name="xnaBoundingSphere">The XNA bounding sphere.</param>
		private Sphere(BoundingSphere xnaBoundingSphere)
		{ // .ctor
			// Wraps the result of an XNA factory call. Its properties are seeded from that struct
			// the same way as in the public constructor.
			this.xnaBoundingSphere = xnaBoundingSphere;
			Initialize();
		} // Sphere

		#region Properties

		/// <summary>
		/// Gets or sets the center of the sphere.
		/// </summary>
		public Vector3 Position
		{ // Position
			get
			{ // getter
				return positionPropertyValue.Value;
			}  // getter
			set
			{ // setter
				positionPropertyValue.Value = value;
			}  // setter
		} // Position

		/// <summary>
		/// Gets or sets the radius of the sphere.
		/// </summary>
		public float Radius {
			get
			{ // getter
				return radiusPropertyValue.Value;
			}  // getter
			set
			{ // setter
				radiusPropertyValue.Value = value;
			}  // setter
		} // Radius
		#endregion Properties

		/// <summary>
		/// Gets the XNA representation of the bounding shape.
		/// </summary>
		/// <returns>The XNA representation of the bounding shape.</returns>
		internal BoundingSphere GetBoundingSphere()
		{ // GetBoundingSphere
			// Returns a copy of the struct. Changing the result never alters this sphere; set
			// Position or Radius instead.
			return xnaBoundingSphere;
		} // GetBoundingSphere

		#region Operators
		/// <summary>
		/// Operator ==.
		/// </summary>
		/// <param name="sphere1">The sphere1.</param>
		/// <param name="sphere2">The sphere2.</param>
		/// <returns>Whether two Sphere instances are equal.</returns>
		public static bool operator ==([NotNull] Sphere sphere1, [NotNull] Sphere sphere2)
		{ // ==
			// The static object.Equals treats two nulls as equal and one null as unequal.
			// Otherwise it calls Equals(object), so equality is by center and radius, not by
			// reference.
			return object.Equals(sphere1, sphere2);
		} // ==

		/// <summary>
		/// Operator !=.
		/// </summary>
		/// <param name="sphere1">The sphere1.</param>
		/// <param name="sphere2">The sphere2.</param>
		/// <returns>Whether two Sphere instances are not equal.</returns>
		public static bool operator !=([NotNull] Sphere sphere1, [NotNull] Sphere sphere2)
		{ // !=
			return !object.Equals(sphere1, sphere2);
		} // !=

		#endregion

		/// <summary>
		/// Creates the smallest BoundingSphere that can contain a specified BoundingBox.
		/// </summary>
		/// <param name="box">The box.</param>
		/// <param name="result">The created sphere.</param>
		public static void CreateFromBoundingBox([NotNull] ref Box box, [NotNull] out Sphere result)
		{ // CreateFromBoundingBox
			// This overload forwards to the value-returning one. A new Sphere is still allocated,
			// so the ref form saves no allocation.
			result = CreateFromBoundingBox(box);
		} // CreateFromBoundingBox

		/// <summary>
		/// Creates the smallest BoundingSphere that can contain a specified BoundingBox.
		/// </summary>
		/// <param name="box">The box.</param>
		/// <returns>The created sphere.</returns>
		public static Sphere CreateFromBoundingBox([NotNull] Box box)
		{ // CreateFromBoundingBox
			// The center is the box midpoint and the radius is half the diagonal. For example, a
			// box from (0,0,0) to (2,2,2) gives center (1,1,1) and radius √3 ≈ 1.732.
			return new Sphere(BoundingSphere.CreateFromBoundingBox(box.GetBoundingBox()));
		} // CreateFromBoundingBox

		/// <summary>
		/// Creates the smallest BoundingSphere that can contain a specified BoundingFrustum.
		/// </summary>
		/// <param name="frustum">The frustum.</param>
		/// <returns>The created sphere.</returns>
		public static Sphere CreateFromFrustum([NotNull] Frustum frustum)
		{ // CreateFromFrustum
			return new Sphere(BoundingSphere.CreateFromFrustum(frustum.XnaBoundingFrustum));
		} // CreateFromFrustum

		/// <summary>
		/// Creates the smallest BoundingSphere that can contain a specified array of points in 3D space.
		/// </summary>
		/// <param name="points">Existing array of Point instances.</param>
		/// <returns>The created sphere.</returns>
		public static Sphere CreateFromPoints([NotNull] IEnumerable<Vector3> points)
		{ // CreateFromPoints
			// XNA throws for a null sequence and for an empty one, so at least one point is
			// required.
			return new Sphere(BoundingSphere.CreateFromPoints(points));
		} // CreateFromPoints

		/// <summary>
		/// Creates a new Sphere that can contain both the specified Sphere and specified BoundingSphere.
		/// </summary>
		/// <param name="original">Source Sphere.</param>
		/// <param name="additional">Source BoundingSphere</param>
		/// <param name="result">The created sphere.</param>
		public static void CreateMerged([NotNull] ref Sphere original, [NotNull] ref Sphere additional, [NotNull] out Sphere result)
		{ // CreateMerged
			// This overload forwards to the value-returning one and always produces a new
			// instance; neither input is altered.
			result = CreateMerged(original, additional);
		} // CreateMerged

		/// <summary>
		/// Creates a new Sphere that can contain both the specified Sphere and specified BoundingSphere.
		/// </summary>
		/// <param name="original">Source Sphere.</param>
		/// <param name="additional">Source BoundingSphere</param>
		/// <returns>The created sphere.</returns>
		public static Sphere CreateMerged([NotNull] Sphere original, [NotNull] Sphere additional)
		{ // CreateMerged
			// Both inputs are left unchanged and a new instance is returned. For example, radius 1
			// at (0,0,0) merged with radius 1 at (4,0,0) gives center (2,0,0) and radius 3.
			return new Sphere(BoundingSphere.CreateMerged(original.GetBoundingSphere(), additional.GetBoundingSphere()));
		} // CreateMerged

		/// <summary>
		/// Determines if a point is inside a sphere and defines where it is.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <returns>The containment type.</returns>
		public ContainmentType Contains(Vector3 point)
		{ // Contains
			return xnaBoundingSphere.Contains(point);
		} // Contains

		/// <summary>
		/// Determines if a point is inside a sphere and defines where it is.
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="result">The containment type.</param>
		public void Contains(ref Vector3 point, out ContainmentType result)
		{ // Contains
			xnaBoundingSphere.Contains(ref point, out result);
		} // Contains

		/// <summary>
		/// Determines whether a specified Sphere is equal to this Sphere.
		/// </summary>
		/// <param name="other">The other sphere.</param>
		/// <returns>Whether the spheres are equal.</returns>
		public bool Equals([CanBeNull] Sphere other)
		{ // Equals
			if (ReferenceEquals(this, other))
				return true;

			// The != operator goes to object.Equals(other, null). That returns without calling
			// back into this method, so the null check does not recurse.
			if (other != null)
				return xnaBoundingSphere.Equals(other.GetBoundingSphere());
			else
				return false;
		} // Equals

		/// <summary>
		/// Determines whether this Sphere is equal to a specified object.
		/// </summary>
		/// <param name="obj">The object.</param>
		/// <returns>Whether the objects are equal.</returns>
		public override bool Equals([NotNull] object obj)
		{ // Equals
			// A null or a non-Sphere becomes null through the as cast, which makes Equals(Sphere)
			// return false.
			return Equals(obj as Sphere);
		} // Equals

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for this instance.</returns>
		public override int GetHashCode()
		{ // GetHashCode
			// The hash follows the current center and radius, so it changes whenever Position or
			// Radius changes. Don't mutate a Sphere while it is a key in a hashed collection.
			return xnaBoundingSphere.GetHashCode();
		} // GetHashCode

		/// <summary>
		/// Returns a System.String that represents this instance.
		/// </summary>
		/// <returns>A System.String that represents this instance.</returns>
		public override string ToString()
		{ // ToString
			return xnaBoundingSphere.ToString();
		} // ToString

		/// <summary>
		/// Creates a new Sphere that contains a transformation of this BoundingSphere by a Matrix.
		/// </summary>
		/// <param name="matrix">The transformation matrix.</param>
		/// <returns>The transformed sphere.</returns>
		public Sphere Transform(Matrix matrix)
		{ // Transform
			// XNA scales the radius by the largest axis scale of the matrix. For example, scale
			// (2,1,1) turns radius 1 into radius 2, so a non-uniform scale yields a sphere larger
			// than the exact shape. This instance is not modified.
			return new Sphere(xnaBoundingSphere.Transform(matrix));
		} // Transform

		/// <summary>
		/// Creates a new Sphere that contains a transformation of this BoundingSphere by a Matrix.
		/// </summary>
		/// <param name="matrix">The transformation matrix.</param>
		/// <param name="result">The transformed sphere.</param>
		public void Transform(ref Matrix matrix, [NotNull] out Sphere result)
		{ // Transform
			// This overload forwards to Transform(Matrix). The matrix is copied on the call, and
			// result is always a new Sphere.
			result = Transform(matrix);
		} // Transform

		#region Internal

		#region Contains functions

		/// <summary>
		/// Determines whether <paramref name="a"/> contains <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Box.</param>
		/// <returns>Whether <paramref name="a"/> contains <paramref name="b"/>.</returns>
		private static ContainmentType ContainsSphereBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // ContainsSphereBox
			// The casts rely on the registration in the static constructor. Any other pairing
			// would throw InvalidCastException.
			return ((Sphere)a).GetBoundingSphere().Contains(((Box)b).GetBoundingBox());
		} // ContainsSphereBox
				
		/// <summary>
		/// Determines whether <paramref name="a"/> contains <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Frustum.</param>
		/// <returns>Whether <paramref name="a"/> contains <paramref name="b"/>.</returns>
		private static ContainmentType ContainsSphereFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // ContainsSphereFrustum
			return ((Sphere)a).GetBoundingSphere().Contains(((Frustum)b).XnaBoundingFrustum);
		} // ContainsSphereFrustum

		/// <summary>
		/// Determines whether <paramref name="a"/> contains <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Plane.</param>
		/// <returns>Whether <paramref name="a"/> contains <paramref name="b"/>.</returns>
		private static ContainmentType ContainsSpherePlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // ContainsSpherePlane
			// A finite sphere can never enclose an unbounded plane, so only Intersects or Disjoint
			// is returned.
			if (IntersectsSpherePlane(a, b))
				return ContainmentType.Intersects;
			else
				return ContainmentType.Disjoint;
		} // ContainsSpherePlane

		/// <summary>
		/// Determines whether <paramref name="a"/> contains <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Ray.</param>
		/// <returns>Whether <paramref name="a"/> contains <paramref name="b"/>.</returns>
		private static ContainmentType ContainsSphereRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // ContainsSphereRay
			// A ray is unbounded, so a sphere never fully contains it; only Intersects or Disjoint
			// is returned.
			if (IntersectsSphereRay(a, b))
				return ContainmentType.Intersects;
			else
				return ContainmentType.Disjoint;
		} // ContainsSphereRay

		/// <summary>
		/// Determines whether <paramref name="a"/> contains <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Sphere.</param>
		/// <returns>Whether <paramref name="a"/> contains <paramref name="b"/>.</returns>
		private static ContainmentType ContainsSphereSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // ContainsSphereSphere
			return ((Sphere)a).GetBoundingSphere().Contains(((Sphere)b).GetBoundingSphere());
		} // ContainsSphereSphere
		#endregion

		#region Intersects functions

		/// <summary>
		/// Determines whether <paramref name="a"/> intersects <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Box.</param>
		/// <returns>Whether <paramref name="a"/> intersects <paramref name="b"/>.</returns>
		private static bool IntersectsSphereBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // IntersectsSphereBox
			return ((Sphere)a).GetBoundingSphere().Intersects(((Box)b).GetBoundingBox());
		} // IntersectsSphereBox

		/// <summary>
		/// Determines whether <paramref name="a"/> intersects <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Frustum.</param>
		/// <returns>Whether <paramref name="a"/> intersects <paramref name="b"/>.</returns>
		private static bool IntersectsSphereFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // IntersectsSphereFrustum
			// MonoGame tests a sphere against a frustum from the frustum's side only.
			return ((Frustum)b).XnaBoundingFrustum.Intersects(((Sphere)a).GetBoundingSphere());
		} // IntersectsSphereFrustum

		/// <summary>
		/// Determines whether <paramref name="a"/> intersects <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Plane.</param>
		/// <returns>Whether <paramref name="a"/> intersects <paramref name="b"/>.</returns>
		private static bool IntersectsSpherePlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // IntersectsSpherePlane
			// Only Intersecting counts. A sphere wholly in Front of the plane or wholly in Back of
			// it gives false.
			return (((Sphere)a).GetBoundingSphere().Intersects(((Plane)b).ToNativePlane()) == PlaneIntersectionType.Intersecting);
		} // IntersectsSpherePlane

		/// <summary>
		/// Determines whether <paramref name="a"/> intersects <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Ray.</param>
		/// <returns>Whether <paramref name="a"/> intersects <paramref name="b"/>.</returns>
		private static bool IntersectsSphereRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // IntersectsSphereRay
			// XNA returns a distance of 0 when the ray starts inside the sphere. A ray whose
			// origin is inside therefore counts as intersecting.
			return ((Sphere)a).GetBoundingSphere().Intersects(((Ray)b).XnaRay).HasValue;
		} // IntersectsSphereRay

		/// <summary>
		/// Determines whether <paramref name="a"/> intersects <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Sphere.</param>
		/// <returns>Whether <paramref name="a"/> intersects <paramref name="b"/>.</returns>
		private static bool IntersectsSphereSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // IntersectsSphereSphere
			return ((Sphere)a).GetBoundingSphere().Intersects(((Sphere)b).GetBoundingSphere());
		} // IntersectsSphereSphere
		#endregion

		#region Merge functions

		/// <summary>
		/// Merges <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Box.</param>
		/// <returns>Merged volume.</returns>
		private static BoundingVolume MergeSphereBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // MergeSphereBox
			// The box is first wrapped in its own sphere and then merged. The result can be larger
			// than the tightest sphere around the sphere and box together.
			return CreateMerged((Sphere)a, CreateFromBoundingBox((Box)b));
		} // MergeSphereBox

		/// <summary>
		/// Merges <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Frustum.</param>
		/// <returns>Merged volume.</returns>
		private static BoundingVolume MergeSphereFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // MergeSphereFrustum
			return CreateMerged((Sphere)a, CreateFromFrustum((Frustum)b));
		} // MergeSphereFrustum

		/// <summary>
		/// Merges <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Ray.</param>
		/// <returns>Merged volume.</returns>
		private static BoundingVolume MergeSphereRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // MergeSphereRay
			// The merged sphere covers only the points returned by GetCorners, not the whole ray.
			return CreateMerged((Sphere)a, CreateFromPoints(((Ray)b).GetCorners()));
		} // MergeSphereRay

		/// <summary>
		/// Merges <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Plane.</param>
		/// <returns>Merged volume.</returns>
		private static BoundingVolume MergeSpherePlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // MergeSpherePlane
			// The merged sphere covers the square of the plane that GetCorners describes.
			return CreateMerged((Sphere)a, CreateFromPoints(((Plane)b).GetCorners()));
		} // MergeSpherePlane

		/// <summary>
		/// Merges <paramref name="a"/> and <paramref name="b"/>.
		/// </summary>
		/// <param name="a">Sphere.</param>
		/// <param name="b">Sphere.</param>
		/// <returns>Merged volume.</returns>
		private static BoundingVolume MergeSphereSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
		{ // MergeSphereSphere
			return CreateMerged((Sphere)a, (Sphere)b);
		} // MergeSphereSphere

		#endregion

		#endregion Internal

		#region Helpers

		/// <summary>
		/// Initialize the instance.
		/// </summary>
		private void Initialize()
		{ // Initialize
			// The property value objects must be fetched first, because the Position and Radius
			// accessors below read and write through them.
			positionPropertyValue = GetDependencyPropertyValue(PositionProperty);
			radiusPropertyValue = GetDependencyPropertyValue(RadiusProperty);

			// Position and Radius are assigned before the changing handlers are attached. The
			// handlers then don't write the same values back into xnaBoundingSphere, and OnChanged
			// is not raised while the object is still being built. Keep this order.
			Position = xnaBoundingSphere.Center;
			Radius = xnaBoundingSphere.Radius;

			// Every geometric query reads xnaBoundingSphere, never the property values. These
			// handlers are the only path by which a bound change to Position or Radius reaches the
			// tests, merges and transforms.
			positionPropertyValue.AddChangingHandler(OnPositionChanged);
			radiusPropertyValue.AddChangingHandler(OnRadiusChanged);
		} // Initialize

		#region Transformation changed notification handlers

		/// <summary>
		/// Handler for position changes.
		/// </summary>
		/// <param name="value">The new value.</param>
		private void OnPositionChanged(ref Vector3 value)
		{ // OnPositionChanged
			// BoundingSphere is a struct, so this updates the copy owned by this instance. Nothing
			// outside sees the change except through OnChanged.
			xnaBoundingSphere.Center = value;
			OnChanged();			
		} // OnPositionChanged

		/// <summary>
		/// Handler for radius changes.
		/// </summary>
		/// <param name="value">The new value.</param>
		private void OnRadiusChanged(ref float value)
		{ // OnRadiusChanged
			xnaBoundingSphere.Radius = value;
			OnChanged();			
		} // OnRadiusChanged
		#endregion transform changed notification handlers

		#endregion Helpers

	} // Sphere

} // CYVEREX.Framework.BoundingVolumes
