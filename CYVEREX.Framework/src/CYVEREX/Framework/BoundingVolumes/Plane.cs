using System;
using System.Diagnostics.CodeAnalysis;
using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

namespace CYVEREX.Framework.BoundingVolumes
{
    /// <summary>
    /// Describes a plane in three dimensional space.
    /// </summary>
    public class Plane : BoundingVolume
    {
        public static readonly DependencyProperty<float> DistanceProperty
            = DependencyProperty.Register<float>("Distance", typeof (Plane));

        public static readonly DependencyProperty<Vector3> NormalProperty
            = DependencyProperty.Register<Vector3>("Normal", typeof (Plane));

        public static readonly DependencyProperty<float> SizeProperty
            = DependencyProperty.Register<float>("Size", typeof (Plane), () => 1.0f);

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "not only variables are being initialized here.")]
        static Plane()
        {
            RegisterContainsDelegate<Plane, Box>(ContainsBox);
            RegisterContainsDelegate<Plane, Frustum>(ContainsFrustum);
            RegisterContainsDelegate<Plane, Sphere>(ContainsSphere);
            RegisterContainsDelegate<Plane, Ray>(ContainsRay);
            RegisterContainsDelegate<Plane, Plane>(ContainsPlane);
            RegisterIntersectsDelegate<Plane, Box>(IntersectsWithBox);
            RegisterIntersectsDelegate<Plane, Frustum>(IntersectsWithFrustum);
            RegisterIntersectsDelegate<Plane, Sphere>(IntersectsWithSphere);
            RegisterIntersectsDelegate<Plane, Ray>(IntersectsWithRay);
            RegisterIntersectsDelegate<Plane, Plane>(IntersectsWithPlane);
            RegisterMergeDelegate<Plane, Box>(MergeWithBox);
            RegisterMergeDelegate<Plane, Sphere>(MergeWithSphere);
            RegisterMergeDelegate<Plane, Frustum>(MergeWithOther);
            RegisterMergeDelegate<Plane, Ray>(MergeWithOther);
            RegisterMergeDelegate<Plane, Plane>(MergeWithOther);
        }

        private DependencyPropertyValue<float> distance;
        private DependencyPropertyValue<Vector3> normal;
        private DependencyPropertyValue<float> size;
        private Microsoft.Xna.Framework.Plane xnaPlane;
        private bool lockAssigns;

        /// <summary>
        /// Creates a new instance of the <see cref="Plane" /> class.
        /// </summary>
        public Plane()
        {
            lockAssigns = false;
            // A default native plane has a zero normal and D of 0. Normal and Distance start with
            // those values.
            xnaPlane = new Microsoft.Xna.Framework.Plane();
            Init();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Plane" /> class.
        /// </summary>
        /// <param name="point1">The first point to define the plane.</param>
        /// <param name="point2">The second point to define the plane.</param>
        /// <param name="point3">The third point to define the plane.</param>
        /// <param name="size">Size of the plane in world coordinates.</param>
        public Plane(Vector3 point1, Vector3 point2, Vector3 point3, float size)
        {
            lockAssigns = false;
            // Size is assigned after Init so the Size change handler is already attached when it
            // runs.
            xnaPlane = new Microsoft.Xna.Framework.Plane(point1, point2, point3);
            Init();
            Size = size;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Plane" /> class.
        /// </summary>
        /// <param name="value">A <see cref="Vector4" /> representing the normal of the plane and its distance from the origin.</param>
        /// <param name="size">Size of the plane in world coordinates.</param>
        public Plane(Vector4 value, float size)
        {
            lockAssigns = false;
            xnaPlane = new Microsoft.Xna.Framework.Plane(value);
            Init();
            Size = size;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Plane" /> class.
        /// </summary>
        /// <param name="normal">The normal vector to the plane.</param>
        /// <param name="d">The distance from the origin to the plane along its normal vector. </param>
        /// <param name="size">Size of the plane in world coordinates.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "d", Justification = "It's OK here.")]
        public Plane(Vector3 normal, float d, float size)
        {
            lockAssigns = false;
            xnaPlane = new Microsoft.Xna.Framework.Plane(normal, d);
            Init();
            Size = size;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="Plane" /> class.
        /// </summary>
        /// <param name="a">x coordinate describing a normal vector to the plane.</param>
        /// <param name="b">y coordinate describing a normal vector to the plane.</param>
        /// <param name="c">z coordinate describing a normal vector to the plane.</param>
        /// <param name="d">The distance from the origin to the plane along its normal vector.</param>
        /// <param name="size">Size of the plane in world coordinates.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "a", Justification = "It's OK here.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "d", Justification = "It's OK here.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "c", Justification = "It's OK here.")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "b", Justification = "It's OK here.")]
        public Plane(float a, float b, float c, float d, float size)
        {
            lockAssigns = false;
            xnaPlane = new Microsoft.Xna.Framework.Plane(a, b, c, d);
            Init();
            Size = size;
        }

        /// <summary>
        /// Size is not set here, so it stays at the registered default of 1.0.
        /// </summary>
        internal Plane(Microsoft.Xna.Framework.Plane plane) {
            lockAssigns = false;
            xnaPlane = plane;
            Init();
        }

        /// <summary>
        /// Gets or sets the distance of the plane from the origin along its normal.
        /// </summary>
        public float Distance {
            get { return distance.Value; }
            set { distance.Value = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the plane's normal vector.
        /// </summary>
        public Vector3 Normal {
            get { return normal.Value; }
            set { normal.Value = value; }
        }

        /// <summary>
        /// Gets or sets size of plane in world coordinates.
        /// </summary>
        public float Size {
            get { return size.Value; }
            set { size.Value = value; }
        }

        /// <summary>
        /// Returns a copy of the struct, so changing it has no effect on this plane.
        /// </summary>
        internal Microsoft.Xna.Framework.Plane ToNativePlane() {
            return xnaPlane;
        }

        /// <summary>
        /// Determines if two planes are same.
        /// </summary>
        /// <param name="plane1">The first plane to be compared.</param>
        /// <param name="plane2">The second plane to be compared.</param>
        /// <returns>True if both planes are equal, false otherwise.</returns>
        public static bool operator ==([NotNull] Plane plane1, [NotNull] Plane plane2) {
            // object.Equals handles nulls, so two null planes are equal and one null plane never
            // equals a non-null one.
            return Equals(plane1, plane2);
        }

        /// <summary>
        /// Determines if two planes are different.
        /// </summary>
        /// <param name="plane1">The first plane to be compared.</param>
        /// <param name="plane2">The second plane to be compared.</param>
        /// <returns>True if the planes are different, false otherwise.</returns>
        public static bool operator !=([NotNull] Plane plane1, [NotNull] Plane plane2) {
            return !Equals(plane1, plane2);
        }

        /// <summary>
        /// Changes the coefficients of the normal vector of the plane to make it of unit length.
        /// </summary>
        /// <param name="value">The plane to normalize.</param>
        /// <param name="result">The normalized plane is returned through this parameter.</param>
		public static void Normalize([NotNull] ref Plane value, [NotNull] out Plane result) {
            // Returns a new instance and leaves value unchanged.
            result = Normalize(value);
        }

        /// <summary>
        /// Changes the coefficients of the normal vector of the plane to make it of unit length.
        /// </summary>
        /// <param name="value">The plane to normalize.</param>
        /// <returns>The normalized plane.</returns>
        public static Plane Normalize([NotNull] Plane value) {
            // The result is built with the internal constructor, so its Size is the registered
            // default of 1.0, not the Size of value.
            return new Plane(Microsoft.Xna.Framework.Plane.Normalize(value.ToNativePlane()));
        }

        /// <summary>
        /// Transforms a normalized plane by a quaternion rotation.
        /// </summary>
        /// <param name="plane">The normalized plane to transform.</param>
        /// <param name="rotation">Quaternion representing rotation transform.</param>
        /// <param name="result">The transformed plane is returned through this parameter.</param>
		public static void Transform([NotNull] ref Plane plane, ref Quaternion rotation, [NotNull] out Plane result) {
            result = Transform(plane, rotation);
        }

        /// <summary>
        /// Transforms a normalized plane by a quaternion rotation.
        /// </summary>
        /// <param name="plane">The normalized plane to transform.</param>
        /// <param name="rotation">Quaternion representing rotation transform.</param>
        /// <returns>The transformed plane.</returns>
        public static Plane Transform([NotNull] Plane plane, Quaternion rotation) {
            // As with Normalize, the returned plane has the default Size of 1.0.
            return new Plane(Microsoft.Xna.Framework.Plane.Transform(plane.ToNativePlane(), rotation));
        }

        /// <summary>
        /// Transforms a normalized plane by a matrix.
        /// </summary>
        /// <param name="plane">The normalized plane to transform.</param>
        /// <param name="matrix">A transformation matrix that can represent rotations, scales, and translation elements.</param>
        /// <param name="result">The transformed plane is returned through this parameter.</param>
		public static void Transform([NotNull] ref Plane plane, ref Matrix matrix, [NotNull] out Plane result) {
            result = Transform(plane, matrix);
        }

        /// <summary>
        /// Transforms a normalized plane by a matrix.
        /// </summary>
        /// <param name="plane">The normalized plane to transform.</param>
        /// <param name="matrix">A transformation matrix that can represent rotations, scales, and translation elements.</param>
        /// <returns>The transformed plane.</returns>
        public static Plane Transform([NotNull] Plane plane, Matrix matrix) {
            // As with Normalize, the returned plane has the default Size of 1.0.
            return new Plane(Microsoft.Xna.Framework.Plane.Transform(plane.ToNativePlane(), matrix));
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane plus the distance (d) value of the plane.
        /// </summary>
        /// <param name="value">The four-dimensional vector to examines for dot product operation.</param>
        /// <returns>The resulting dot product.</returns>
        public float Dot(Vector4 value) {
            // Computes a*x + b*y + c*z + d*w. A w of 1 gives the same result as DotCoordinate, and
            // a w of 0 gives the same result as DotNormal.
            return xnaPlane.Dot(value);
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane plus the distance (d) value of the plane.
        /// </summary>
        /// <param name="value">The four-dimensional vector to examines for dot product operation.</param>
        /// <param name="result">The resulting dot product.</param>
        public void Dot(ref Vector4 value, out float result) {
            xnaPlane.Dot(ref value, out result);
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane plus the distance (d) value of the plane.
        /// </summary>
        /// <param name="value">The three-dimensional vector to examines for dot product operation.</param>
        /// <returns>The resulting dot product.</returns>
        public float DotCoordinate(Vector3 value) {
            // Computes normal·point + D. With normal (0,1,0) and D -2, the point (0,5,0) gives 3,
            // which places it on the front side.
            return xnaPlane.DotCoordinate(value);
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane plus the distance (d) value of the plane.
        /// </summary>
        /// <param name="value">The three-dimensional vector to examines for dot product operation.</param>
        /// <param name="result">The resulting dot product.</param>
        public void DotCoordinate(ref Vector3 value, out float result) {
            xnaPlane.DotCoordinate(ref value, out result);
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane.
        /// </summary>
        /// <param name="value">The three-dimensional vector to examines for dot product operation.</param>
        /// <returns>The resulting dot product.</returns>
        public float DotNormal(Vector3 value) {
            // Leaves out D, so the result depends only on direction. This is useful for testing a
            // vector against the normal.
            return xnaPlane.DotNormal(value);
        }

        /// <summary>
        /// Returns the dot product of a specified three-dimensional vector and the normal vector of this plane.
        /// </summary>
        /// <param name="value">The three-dimensional vector to examines for dot product operation.</param>
        /// <param name="result">The resulting dot product.</param>
        public void DotNormal(ref Vector3 value, out float result) {
            xnaPlane.DotNormal(ref value, out result);
        }

        /// <summary>
        /// Determines if two <see cref="Plane" /> are the same.
        /// </summary>
        /// <param name="other">The <see cref="Plane" /> to compare.</param>
        /// <returns>True if both planes are the same, otherwise false.</returns>
        public bool Equals([CanBeNull] Plane other) {
            // This check also makes two null references compare as equal.
            if (ReferenceEquals(this, other))
                return true;

            // This is an exact float comparison of the normal, D and Size, with no tolerance. The
            // != here resolves to object.Equals, which returns false for null without calling back
            // into this method.
            return other != null // ReSharper disable CompareNonConstrainedGenericWithNull
                && xnaPlane.Equals(other.xnaPlane) && Size.Equals(other.Size);
            // ReSharper restore CompareNonConstrainedGenericWithNull
        }

        /// <summary>
        /// Determines if two <see cref="Plane" /> are the same.
        /// </summary>
        /// <param name="obj">The <see cref="Plane" /> to compare.</param>
        /// <returns>True if both planes are the same, otherwise false.</returns>
        public override bool Equals([NotNull] object obj) {
            // An object that is not a Plane becomes null here, so the result is false.
            return Equals(obj as Plane);
        }

        /// <summary>
        /// Returns the hash code for this plane.
        /// </summary>
        /// <returns>Hash code.</returns>
        public override int GetHashCode() {
            // Combines the same fields that Equals compares, so planes that are equal hash the
            // same.
            return xnaPlane.GetHashCode() + Size.GetHashCode();
        }

        /// <summary>
        /// Gets the corners of the part of the plane that merges use: a square with sides of
        /// <see cref="Size"/>, centred on the point of the plane closest to the origin.
        /// </summary>
        /// <returns>The four corners of the square.</returns>
        [NotNull]
        public Vector3[] GetCorners() {
            var plane = Microsoft.Xna.Framework.Plane.Normalize(xnaPlane);
            var center = plane.Normal * -plane.D;
            // Any direction that is not parallel to the normal gives the first side of the square.
            var other = Math.Abs(plane.Normal.Y) < 0.9f ? Vector3.Up : Vector3.Right;
            var side1 = Vector3.Normalize(Vector3.Cross(plane.Normal, other)) * (Size / 2);
            var side2 = Vector3.Normalize(Vector3.Cross(plane.Normal, side1)) * (Size / 2);
            return new[] { center - side1 - side2, center + side1 - side2, center + side1 + side2, center - side1 + side2 };
        }

        /// <summary>
        /// Changes the coefficients of the normal vector of the plane to make it of unit length.
        /// </summary>
        public void Normalize() {
            // xnaPlane is changed here without going through the Normal and Distance properties.
            // OnPropertyChanged pushes the new values into them, or they would still report the
            // old ones. For example, normal (0,0,2) with D 4 becomes (0,0,1) with D 2.
            xnaPlane.Normalize();
            OnPropertyChanged();
        }

        /// <summary>
        /// Finds a string representation of the current plane.
        /// </summary>
        /// <returns>String representation of the current plane.</returns>
        public override string ToString() {
            return xnaPlane.ToString();
        }

        /// <summary>
        /// The registry pairs this with (Plane, Box), so the casts expect a Plane as a and a Box as
        /// b.
        /// </summary>
        private static ContainmentType ContainsBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ContainsPlaneIntersectionType(
                ((Plane) a).ToNativePlane().Intersects(((Box) b).GetBoundingBox()));
        }

        private static ContainmentType ContainsFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ContainsPlaneIntersectionType(
                ((Plane) a).ToNativePlane().Intersects(((Frustum) b).XnaBoundingFrustum));
        }

        private static ContainmentType ContainsPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return IntersectsWithPlane(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
        }

        /// <summary>
        /// A ray has no volume to enclose, so the result is only ever Intersects or Disjoint.
        /// </summary>
        private static ContainmentType ContainsRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return IntersectsWithRay(a, b) ? ContainmentType.Intersects : ContainmentType.Disjoint;
        }

        private static ContainmentType ContainsSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ContainsPlaneIntersectionType(
                ((Plane) a).ToNativePlane().Intersects(((Sphere) b).GetBoundingSphere()));
        }

        /// <summary>
        /// Treats the plane as a half-space whose back side is the inside. A volume lying entirely
        /// behind the plane counts as contained. One entirely in front counts as disjoint. One that
        /// straddles the plane counts as intersecting.
        /// </summary>
        private static ContainmentType ContainsPlaneIntersectionType(PlaneIntersectionType value) { switch (value)
            {
            case PlaneIntersectionType.Back:
                return ContainmentType.Contains;
            case PlaneIntersectionType.Front:
                return ContainmentType.Disjoint;
            default:
                return ContainmentType.Intersects;
            }
        }

        /// <summary>
        /// Only a straddling box counts as intersecting. A box wholly behind the plane returns
        /// false here, even though Contains reports it as contained.
        /// </summary>
        private static bool IntersectsWithBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ((Plane) a).ToNativePlane().Intersects(((Box) b).GetBoundingBox()) == PlaneIntersectionType.Intersecting;
        }

        private static bool IntersectsWithFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ((Plane) a).ToNativePlane().Intersects(((Frustum) b).XnaBoundingFrustum)
                   == PlaneIntersectionType.Intersecting;
        }

        /// <summary>
        /// Two planes meet unless they are parallel; parallel planes meet only when they are the
        /// same plane.
        /// </summary>
        private static bool IntersectsWithPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            var plane1 = Microsoft.Xna.Framework.Plane.Normalize(((Plane) a).ToNativePlane());
            var plane2 = Microsoft.Xna.Framework.Plane.Normalize(((Plane) b).ToNativePlane());
            if (Vector3.Cross(plane1.Normal, plane2.Normal).LengthSquared() > 1e-12f)
                return true;
            // Parallel normals point the same way or opposite ways; D follows the normal's sign.
            var sign = Vector3.Dot(plane1.Normal, plane2.Normal) < 0 ? -1f : 1f;
            return Math.Abs(plane1.D - sign * plane2.D) <= 1e-6f;
        }

        /// <summary>
        /// Swaps the operands so the ray's own registered test against the plane decides the
        /// result.
        /// </summary>
        private static bool IntersectsWithRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return b.Intersects(a);
        }

        private static bool IntersectsWithSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return ((Plane) a).ToNativePlane().Intersects(((Sphere) b).GetBoundingSphere())
                   == PlaneIntersectionType.Intersecting;
        }

        /// <summary>
        /// Swaps the operands so the box's own merge with a plane produces the result.
        /// </summary>
        private static BoundingVolume MergeWithBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return b.Merge(a);
        }

        /// <summary>
        /// Merges the box around the plane's square with the other volume.
        /// </summary>
        private static BoundingVolume MergeWithOther([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return Box.CreateFromPoints(((Plane) a).GetCorners()).Merge(b);
        }

        /// <summary>
        /// Swaps the operands so the sphere's own merge with a plane produces the result.
        /// </summary>
        private static BoundingVolume MergeWithSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b) {
            return b.Merge(a);
        }

        /// <summary>
        /// Every constructor must assign xnaPlane before calling this, because the final sync
        /// copies xnaPlane into Normal and Distance. The handlers are attached before that sync so
        /// it still raises change notifications.
        /// </summary>
        private void Init() {
            normal = GetDependencyPropertyValue(NormalProperty);
            distance = GetDependencyPropertyValue(DistanceProperty);
            size = GetDependencyPropertyValue(SizeProperty);
            normal.AddChangingHandler(new ByRefHandler<Vector3>(OnValueChanged));
            distance.AddChangingHandler(new ByRefHandler<float>(OnValueChanged));
            // Size is not part of the native plane, so a change to it only notifies. It still
            // takes part in Equals and GetHashCode.
            size.AddChangingHandler(new ByRefHandler<float>(OnPropertyChangedJustNotify));
            OnPropertyChanged();
        }

        /// <summary>
        /// Mirrors an assigned Distance into xnaPlane.D, unless OnPropertyChanged is copying in the
        /// other direction.
        /// </summary>
        private void OnValueChanged(ref float f) {
            if (!lockAssigns)
                xnaPlane.D = f;
            OnChanged();
        }

        /// <summary>
        /// Mirrors an assigned Normal into xnaPlane.Normal, unless OnPropertyChanged is copying in
        /// the other direction.
        /// </summary>
        private void OnValueChanged(ref Vector3 vector) {
            if (!lockAssigns)
                xnaPlane.Normal = vector;
            OnChanged();
        }

        private void OnPropertyChangedJustNotify(ref float value) {
            OnChanged();
        }

        /// <summary>
        /// Copies xnaPlane's normal and D into the Normal and Distance properties so they match the
        /// native plane after it is changed directly. While lockAssigns is true, the changing
        /// handlers only raise OnChanged and do not write the values back into xnaPlane, so the
        /// copy runs one way only. The lock must be cleared afterwards, or later property
        /// assignments would stop reaching xnaPlane.
        /// </summary>
        private void OnPropertyChanged() {
            lockAssigns = true;
            Normal = xnaPlane.Normal;
            Distance = xnaPlane.D;
            lockAssigns = false;
        }
    }
}
