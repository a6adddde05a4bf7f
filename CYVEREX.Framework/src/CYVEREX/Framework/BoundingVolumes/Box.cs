namespace CYVEREX.Framework.BoundingVolumes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using TalriTia.Net.Annotations;
    using Microsoft.Xna.Framework;
    using CYVEREX.Framework.Bindings;
    using NotNullAttribute = TalriTia.Net.Annotations.NotNullAttribute;

    /// <summary>
    /// Represents a box based bounding volume.
    /// </summary>
    public class Box : BoundingVolume
    {
        /// <summary>
        /// Initializes static members of the <see cref="Box"/> class.
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "not only variables are being initialized here.")]
        static Box()
        {
            PositionProperty = DependencyProperty.Register<Vector3>("Position", typeof(Box));
            SizeProperty = DependencyProperty.Register<Vector3>("Size", typeof(Box));

            // register intersection delegates here.
            RegisterContainsDelegate<Box, Box>(ContainmentTestBoxBox);
            RegisterContainsDelegate<Box, Frustum>(ContainmentTestBoxFrustum);
            RegisterContainsDelegate<Box, Sphere>(ContainmentTestBoxSphere);
            RegisterContainsDelegate<Box, Plane>(ContainmentTestBoxPlane);
            RegisterContainsDelegate<Box, Ray>(ContainmentTestBoxRay);

            RegisterIntersectsDelegate<Box, Box>(IntersectsBoxBox);
            RegisterIntersectsDelegate<Box, Frustum>(IntersectsBoxFrustum);
            RegisterIntersectsDelegate<Box, Sphere>(IntersectsBoxSphere);
            RegisterIntersectsDelegate<Box, Plane>(IntersectsBoxPlane);
            RegisterIntersectsDelegate<Box, Ray>(IntersectsBoxRay);

            RegisterMergeDelegate<Box, Box>(MergeBoxBox);
            RegisterMergeDelegate<Box, Frustum>(MergeBoxFrustum);
            RegisterMergeDelegate<Box, Sphere>(MergeBoxSphere);
            RegisterMergeDelegate<Box, Ray>(MergeBoxRay);
            RegisterMergeDelegate<Box, Plane>(MergeBoxPlane);
        }

        /// <summary>
        /// The source dependency property.
        /// </summary>
        [NotNull]
        public static readonly DependencyProperty<Vector3> PositionProperty;

        /// <summary>
        /// The size dependency property.
        /// </summary>
        [NotNull]
        public static readonly DependencyProperty<Vector3> SizeProperty;

        /// <summary>
        /// The xna bounding box.
        /// </summary>
        [NotNull]
        private BoundingBox xnaBoundingBox;

        /// <summary>
        /// Defines whether we are currently performing an update.
        /// </summary>
        private bool isUpdatingCorners;

        /// <summary>
        /// The position dependency property value.
        /// </summary>
        [NotNull]
        private DependencyPropertyValue<Vector3> position;

        /// <summary>
        /// The size dependency property value.
        /// </summary>
        [NotNull]
        private DependencyPropertyValue<Vector3> size;

#if !XBOX
        /// <summary>
        /// Initializes a new instance of the <see cref="Box" /> class.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        public Box([NotNull] Vector3 min, [NotNull] Vector3 max)
        {
            this.xnaBoundingBox = new BoundingBox(min, max);

            this.InitializeFields();
        }
#endif

        /// <summary>
        /// Initializes a new instance of the <see cref="Box"/> class.
        /// </summary>
        /// <param name="boundingBox">The bounding box.</param>
        private Box([NotNull] BoundingBox boundingBox)
        {
            this.xnaBoundingBox = boundingBox;

            this.InitializeFields();
        }

        /// <summary>
        /// Gets the corner count that a box contains.
        /// </summary>
        [NotNull]
        public static int CornerCount
        {
            get { return BoundingBox.CornerCount; }
        }

        /// <summary>
        /// Gets or sets the Max.
        /// </summary>
        public Vector3 Max
        {
            get { return this.xnaBoundingBox.Max; }
            set
            {
                this.xnaBoundingBox.Max = value;
                this.UpdatePositionAndSize();
            }
        }

        /// <summary>
        /// Gets or sets the Min.
        /// </summary>
        public Vector3 Min
        {
            get { return this.xnaBoundingBox.Min; }
            set
            {
                this.xnaBoundingBox.Min = value;
                this.UpdatePositionAndSize();
            }
        }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        public Vector3 Position
        {
            get { return this.position.Value; }
            set { this.position.Value = value; }
        }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        public Vector3 Size
        {
            get { return this.size.Value; }
            set { this.size.Value = value; }
        }

        /// <summary>
        /// Gets the xna bounding box.
        /// </summary>
        /// <returns>The xna bounding box.</returns>
        [NotNull]
        internal BoundingBox GetBoundingBox()
        {
            return this.xnaBoundingBox;
        }

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="box1">The box1.</param>
        /// <param name="box2">The box2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator ==([NotNull] Box box1, [NotNull] Box box2)
        {
            return Equals(box1, box2);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="box1">The box1.</param>
        /// <param name="box2">The box2.</param>
        /// <returns>
        /// The result of the operator.
        /// </returns>
        public static bool operator !=([NotNull] Box box1, [NotNull] Box box2)
        {
            return !Equals(box1, box2);
        }

#if !WINDOWS_PHONE && !XBOX
        /// <summary>
        /// Creates a new Box from a list of points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>
        /// The newly creates instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">points is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">points is empty.</exception>
        [NotNull]
        public static Box CreateFromPoints([NotNull] IEnumerable<Vector3> points)
        {
            return new Box(BoundingBox.CreateFromPoints(points));
        }
#else
        /// <summary>
        /// Creates a new Box from a list of points.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <returns>The newly creates instance.</returns>
        [NotNull]
        internal static Box CreateFromPoints([NotNull] IEnumerable<Vector3> points)
        {
            var min = new Vector3(float.MaxValue);
            var max = new Vector3(float.MinValue);
            foreach (var point in points)
            {
                min = Vector3.Min(min, point);
                max = Vector3.Max(max, point);
            }

            return new Box(new BoundingBox(min, max));
        }
#endif

        /// <summary>
        /// Creates a box from a sphere.
        /// </summary>
        /// <param name="sphere">The sphere.</param>
        /// <param name="result">The result.</param>
        /// <exception cref="ArgumentNullException">Parameter is null.</exception>
        public static void CreateFromSphere([NotNull] ref Sphere sphere, [NotNull] out Box result)
        {
            result = CreateFromSphere(sphere);
        }

        /// <summary>
        /// Creates a box from a sphere.
        /// </summary>
        /// <param name="sphere">The sphere.</param>
        /// <returns>The newly created instance.</returns>
        /// <exception cref="ArgumentNullException">box1 is null.</exception>
        [NotNull]
        public static Box CreateFromSphere([NotNull] Sphere sphere)
        {
            return new Box(BoundingBox.CreateFromSphere(sphere.GetBoundingSphere()));
        }

        /// <summary>
        /// Creates a new Box that fully contains the given points.
        /// </summary>
        /// <param name="original">The original box.</param>
        /// <param name="additional">The additional box.</param>
        /// <param name="result">The newly created instance.</param>
        /// <exception cref="ArgumentNullException">Parameter is null.</exception>
        public static void CreateMerged(
            [NotNull] ref Box original, [NotNull] ref Box additional, [NotNull] out Box result)
        {
            result = CreateMerged(original, additional);
        }

        /// <summary>
        /// Creates a new Box that fully contains the given points.
        /// </summary>
        /// <param name="original">The original box.</param>
        /// <param name="additional">The additional box.</param>
        /// <returns>
        /// The newly created instance.
        /// </returns>
        /// <exception cref="ArgumentNullException">Parameter is null.</exception>
        [NotNull]
        public static Box CreateMerged([NotNull] Box original, [NotNull] Box additional)
        {
            return new Box(BoundingBox.CreateMerged(original.GetBoundingBox(), additional.GetBoundingBox()));
        }

        /// <summary>
        /// Determines whether the specified point intersects with this box.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="result">The result.</param>
        /// <exception cref="ArgumentNullException">point is null.</exception>
        public void Contains(
            [NotNull] ref Vector3 point, out ContainmentType result)
        {
            this.xnaBoundingBox.Contains(ref point, out result);
        }

        /// <summary>
        /// Determines whether the specified point intersects with this box.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <returns>
        /// True if they contain each other. False otherwise.
        /// </returns>
        /// <exception cref="ArgumentNullException">point is null.</exception>
        public ContainmentType Contains(
            Vector3 point)
        {
            return this.xnaBoundingBox.Contains(point);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals([NotNull] object obj)
        {
            return this.Equals(obj as Box);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Box"/> is equal to the current <see cref="Box"/>.
        /// </summary>
        /// <returns>
        /// True if the specified <see cref="Box"/> is equal to the current <see cref="Box"/>; otherwise, false.
        /// </returns>
        /// <param name="box">The <see cref="Box"/> to compare with the current <see cref="Box"/>.</param>
        public bool Equals([CanBeNull] Box box)
        {
            if (ReferenceEquals(this, box))
            {
                return true;
            }

            var retVal = false;

            if (box != null)
            {
                retVal = this.xnaBoundingBox.Equals(box.GetBoundingBox());
            }

            return retVal;
        }

        /// <summary>
        /// Gets the corners of this box.
        /// </summary>
        /// <param name="corners">The corners.</param>
        /// <exception cref="ArgumentNullException">corners is null.</exception>
        public void GetCorners(
            [NotNull] Vector3[] corners)
        {
            this.xnaBoundingBox.GetCorners(corners);
        }

        /// <summary>
        /// Gets the corners of this box.
        /// </summary>
        /// <returns>
        /// The corners of the box.
        /// </returns>
        [NotNull]
        public Vector3[] GetCorners()
        {
            return this.xnaBoundingBox.GetCorners();
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            return this.xnaBoundingBox.GetHashCode();
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return this.xnaBoundingBox.ToString();
        }

        /// <summary>
        /// Tests for containment check between two boxes.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// The containment type.
        /// </returns>
        [NotNull]
        private static ContainmentType ContainmentTestBoxBox(
            [NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Contains((b as Box).GetBoundingBox());
        }

        /// <summary>
        /// Tests for containment check between box and frustum.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// The containment type.
        /// </returns>
        [NotNull]
        private static ContainmentType ContainmentTestBoxFrustum(
            [NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Contains((b as Frustum).XnaBoundingFrustum);
        }

        /// <summary>
        /// Tests for containment check between a box and plane.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// The containment type.
        /// </returns>
        [NotNull]
        private static ContainmentType ContainmentTestBoxPlane(
            [NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return ((Box)a).GetBoundingBox().Intersects(
                ((Plane)b).ToNativePlane())
                   != PlaneIntersectionType.Intersecting
                       ? ContainmentType.Disjoint
                       : ContainmentType.Intersects;
        }

        /// <summary>
        /// Tests for containment check between box and ray.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// The containment type.
        /// </returns>
        [NotNull]
        private static ContainmentType ContainmentTestBoxRay(
            [NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return ((Box)a).GetBoundingBox().Intersects(
                ((Ray)b).XnaRay).HasValue
                       ? ContainmentType.Intersects
                       : ContainmentType.Disjoint;
        }

        /// <summary>
        /// Tests for containment check between box and sphere.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// The containment type.
        /// </returns>
        [NotNull]
        private static ContainmentType ContainmentTestBoxSphere(
            [NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Contains(
                (b as Sphere).GetBoundingSphere());
        }

        /// <summary>
        /// Tests for intersection between two boxes.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// True if they intersect. False otherwise.
        /// </returns>
        [NotNull]
        private static bool IntersectsBoxBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Intersects(
                (b as Box).GetBoundingBox());
        }

        /// <summary>
        /// Tests for intersection between a box and a frustum.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// True if they intersect. False otherwise.
        /// </returns>
        [NotNull]
        private static bool IntersectsBoxFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Intersects(
                (b as Frustum).XnaBoundingFrustum);
        }

        /// <summary>
        /// Tests for intersection between a box and a plane.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// True if they intersect. False otherwise.
        /// </returns>
        [NotNull]
        private static bool IntersectsBoxPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Intersects(
                ((Plane)b).ToNativePlane()) == PlaneIntersectionType.Intersecting;
        }

        /// <summary>
        /// Tests for intersection between a box and a ray.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// True if they intersect. False otherwise.
        /// </returns>
        [NotNull]
        private static bool IntersectsBoxRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Intersects(((Ray)b).XnaRay).HasValue;
        }

        /// <summary>
        /// Tests for intersection between a box and a sphere.
        /// </summary>
        /// <param name="a">The first volume to test.</param>
        /// <param name="b">The second volume to test.</param>
        /// <returns>
        /// True if they intersect. False otherwise.
        /// </returns>
        [NotNull]
        private static bool IntersectsBoxSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return (a as Box).GetBoundingBox().Intersects(
                    (b as Sphere).GetBoundingSphere());
        }

        /// <summary>
        /// Merges a box and a box.
        /// </summary>
        /// <param name="a">The volume.</param>
        /// <param name="b">The volume to merge with.</param>
        /// <returns>
        /// The volume, merged with the other volume.
        /// </returns>
        [NotNull]
        private static BoundingVolume MergeBoxBox([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return CreateMerged(
                (Box)a,
                (Box)b);
        }

        /// <summary>
        /// Merges a box and a frustum.
        /// </summary>
        /// <param name="a">The volume.</param>
        /// <param name="b">The volume to merge with.</param>
        /// <returns>
        /// The volume, merged with the other volume.
        /// </returns>
        [NotNull]
        private static BoundingVolume MergeBoxFrustum([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return
                a.Merge(
                    CreateFromPoints(((Frustum)b).GetCorners()));
        }

        /// <summary>
        /// Merges a box and a ray.
        /// </summary>
        /// <param name="a">The volume.</param>
        /// <param name="b">The volume to merge with.</param>
        /// <returns>
        /// The volume, merged with the other volume.
        /// </returns>
        [NotNull]
        private static BoundingVolume MergeBoxRay([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return
                a.Merge(
                    CreateFromPoints(((Ray)b).GetCorners()));
        }

        /// <summary>
        /// Merges a box and a plane.
        /// </summary>
        /// <param name="a">The volume.</param>
        /// <param name="b">The volume to merge with.</param>
        /// <returns>
        /// The volume, merged with the square of the plane.
        /// </returns>
        [NotNull]
        private static BoundingVolume MergeBoxPlane([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return
                a.Merge(
                    CreateFromPoints(((Plane)b).GetCorners()));
        }

        /// <summary>
        /// Merges a box and a sphere.
        /// </summary>
        /// <param name="a">The volume.</param>
        /// <param name="b">The volume to merge with.</param>
        /// <returns>
        /// The volume, merged with the other volume.
        /// </returns>
        [NotNull]
        private static BoundingVolume MergeBoxSphere([NotNull] BoundingVolume a, [NotNull] BoundingVolume b)
        {
            return
                a.Merge(
                    CreateFromSphere((Sphere)b));
        }

        /// <summary>
        /// Sets the size.
        /// </summary>
        /// <param name="value">The value.</param>
        private void SetSize(ref Vector3 value)
        {
            if (this.isUpdatingCorners)
            {
                return;
            }

            var newSize = this.Size;
            var position = this.Position;

            position.X -= newSize.X / 2;
            position.Y -= newSize.Y / 2;
            position.Z -= newSize.Z / 2;

            this.Min = position;

            position.X += newSize.X;
            position.Y += newSize.Y;
            position.Z += newSize.Z;

            this.Max = position;

            this.OnChanged();
        }

        /// <summary>
        /// Initializes the fields.
        /// </summary>
        private void InitializeFields()
        {
            this.position = this.GetDependencyPropertyValue(PositionProperty);
            this.size = this.GetDependencyPropertyValue(SizeProperty);

            this.position.AddChangingHandler(new ByRefHandler<Vector3>(this.SetSize));
            this.size.AddChangingHandler(new ByRefHandler<Vector3>(this.SetSize));

            this.UpdatePositionAndSize();
        }

        /// <summary>
        /// Updates the position and size from Min and Max.
        /// </summary>
        private void UpdatePositionAndSize()
        {
            this.isUpdatingCorners = true;

            var min = this.xnaBoundingBox.Min;
            var max = this.xnaBoundingBox.Max;

            var center = new Vector3(
                (min.X + max.X) / 2,
                (min.Y + max.Y) / 2,
                (min.Z + max.Z) / 2);

            this.Position = center;
            this.Size = max - min;

            this.isUpdatingCorners = false;
        }
    }
}
