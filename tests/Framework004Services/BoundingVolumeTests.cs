using System;
using System.Collections.Generic;
using System.Linq;
using CYVEREX.Framework.BoundingVolumes;
using Microsoft.Xna.Framework;
using Xunit;
using XnaPlane = Microsoft.Xna.Framework.Plane;
using XnaRay = Microsoft.Xna.Framework.Ray;

namespace Tests.Framework004Services
{
    public class BoundingVolumeTests
    {
        private static readonly Matrix FrustumMatrix =
            Matrix.CreateLookAt(new Vector3(1, 1, 10), new Vector3(1, 1, 0), Vector3.Up)
            * Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 20);

        /// <summary>Each kind of volume with the MonoGame shape it stands for; near ones overlap, far ones lie apart.</summary>
        private static List<Tuple<BoundingVolume, object>> Shapes(float offset)
        {
            var shift = new Vector3(offset, 0, 0);
            var frustum = Matrix.CreateTranslation(offset * 2, 0, 0) * FrustumMatrix;
            return new List<Tuple<BoundingVolume, object>>
            {
                Tuple.Create<BoundingVolume, object>(new Box(shift, shift + new Vector3(2)), new BoundingBox(shift, shift + new Vector3(2))),
                Tuple.Create<BoundingVolume, object>(new Sphere(shift + new Vector3(1.5f), 1), new BoundingSphere(shift + new Vector3(1.5f), 1)),
                Tuple.Create<BoundingVolume, object>(new Frustum(frustum), new BoundingFrustum(frustum)),
                Tuple.Create<BoundingVolume, object>(new CYVEREX.Framework.BoundingVolumes.Plane(Vector3.UnitX, -1 - offset * 3, 4), new XnaPlane(Vector3.UnitX, -1 - offset * 3)),
                Tuple.Create<BoundingVolume, object>(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(-5, 1, 1) + shift * 5, Vector3.UnitX, 1000), new XnaRay(new Vector3(-5, 1, 1) + shift * 5, Vector3.UnitX)),
            };
        }

        /// <summary>What MonoGame answers for two shapes; null where it has no test (ray/ray, plane/plane).</summary>
        private static bool? NativeIntersects(object a, object b)
        {
            if (b is XnaRay && !(a is XnaRay)) return NativeIntersects(b, a);
            if (b is XnaPlane && !(a is XnaPlane) && !(a is XnaRay)) return NativeIntersects(b, a);
            if (a is XnaRay ray)
            {
                if (b is BoundingBox box) return ray.Intersects(box).HasValue;
                if (b is BoundingSphere sphere) return ray.Intersects(sphere).HasValue;
                if (b is BoundingFrustum frustum) return frustum.Intersects(ray).HasValue;
                if (b is XnaPlane plane) return ray.Intersects(plane).HasValue;
                return null;
            }

            if (a is XnaPlane p)
            {
                if (b is BoundingBox box) return box.Intersects(p) == PlaneIntersectionType.Intersecting;
                if (b is BoundingSphere sphere) return sphere.Intersects(p) == PlaneIntersectionType.Intersecting;
                if (b is BoundingFrustum frustum) return frustum.Intersects(p) == PlaneIntersectionType.Intersecting;
                return null;
            }

            if (a is BoundingFrustum f) return b is BoundingBox ? f.Intersects((BoundingBox)b) : b is BoundingSphere ? f.Intersects((BoundingSphere)b) : f.Intersects((BoundingFrustum)b);
            if (b is BoundingFrustum) return NativeIntersects(b, a);
            if (a is BoundingBox bb) return b is BoundingBox ? bb.Intersects((BoundingBox)b) : bb.Intersects((BoundingSphere)b);
            return b is BoundingBox ? ((BoundingSphere)a).Intersects((BoundingBox)b) : ((BoundingSphere)a).Intersects((BoundingSphere)b);
        }

        /// <summary>What MonoGame answers for containment; a plane holds what lies behind it, a ray or a plane is never held whole.</summary>
        private static ContainmentType NativeContains(object a, object b)
        {
            if (a is XnaPlane plane && !(b is XnaPlane) && !(b is XnaRay))
            {
                var side = b is BoundingBox ? plane.Intersects((BoundingBox)b) : b is BoundingSphere ? plane.Intersects((BoundingSphere)b) : plane.Intersects((BoundingFrustum)b);
                return side == PlaneIntersectionType.Back ? ContainmentType.Contains : side == PlaneIntersectionType.Front ? ContainmentType.Disjoint : ContainmentType.Intersects;
            }

            if (a is XnaRay || a is XnaPlane || b is XnaRay || b is XnaPlane)
            {
                return NativeIntersects(a, b).Value ? ContainmentType.Intersects : ContainmentType.Disjoint;
            }

            if (a is BoundingBox box) return b is BoundingBox ? box.Contains((BoundingBox)b) : b is BoundingSphere ? box.Contains((BoundingSphere)b) : box.Contains((BoundingFrustum)b);
            if (a is BoundingSphere sphere) return b is BoundingBox ? sphere.Contains((BoundingBox)b) : b is BoundingSphere ? sphere.Contains((BoundingSphere)b) : sphere.Contains((BoundingFrustum)b);
            var frustum = (BoundingFrustum)a;
            return b is BoundingBox ? frustum.Contains((BoundingBox)b) : b is BoundingSphere ? frustum.Contains((BoundingSphere)b) : frustum.Contains((BoundingFrustum)b);
        }

        private static IEnumerable<Vector3> Points(BoundingVolume volume)
        {
            var sphere = volume as Sphere;
            if (sphere != null)
            {
                return new[] { Vector3.UnitX, -Vector3.UnitX, Vector3.UnitY, -Vector3.UnitY, Vector3.UnitZ, -Vector3.UnitZ }
                    .Select(axis => sphere.Position + axis * sphere.Radius);
            }

            if (volume is Box) return ((Box)volume).GetCorners();
            if (volume is Frustum) return ((Frustum)volume).GetCorners();
            if (volume is CYVEREX.Framework.BoundingVolumes.Ray) return ((CYVEREX.Framework.BoundingVolumes.Ray)volume).GetCorners();
            return ((CYVEREX.Framework.BoundingVolumes.Plane)volume).GetCorners();
        }

        private static bool Holds(BoundingVolume merged, Vector3 point)
        {
            var tolerance = 1e-3f * Math.Max(1, point.Length());
            var sphere = merged as Sphere;
            if (sphere != null)
            {
                return Vector3.Distance(sphere.Position, point) <= sphere.Radius + tolerance;
            }

            var box = (Box)merged;
            return point.X >= box.Min.X - tolerance && point.Y >= box.Min.Y - tolerance && point.Z >= box.Min.Z - tolerance
                && point.X <= box.Max.X + tolerance && point.Y <= box.Max.Y + tolerance && point.Z <= box.Max.Z + tolerance;
        }

        [Fact]
        public void EachPairAnswersAsMonoGameAndMergesHoldBoth()
        {
            var near = Shapes(0);
            var far = Shapes(100);
            var checkedPairs = 0;
            foreach (var a in near)
            {
                foreach (var b in near.Concat(far))
                {
                    var expected = NativeIntersects(a.Item2, b.Item2);
                    if (expected.HasValue)
                    {
                        Assert.True(expected.Value == a.Item1.Intersects(b.Item1), a.Item1.GetType().Name + " intersects " + b.Item1.GetType().Name);
                        Assert.True(NativeContains(a.Item2, b.Item2) == a.Item1.Contains(b.Item1), a.Item1.GetType().Name + " contains " + b.Item1.GetType().Name);
                        checkedPairs++;
                    }

                    var merged = a.Item1.Merge(b.Item1);
                    Assert.True(Points(a.Item1).Concat(Points(b.Item1)).All(point => Holds(merged, point)), a.Item1.GetType().Name + " merged with " + b.Item1.GetType().Name);
                }
            }

            Assert.Equal(2 * 25 - 4, checkedPairs);
        }

        [Fact]
        public void RaysMeetWithinTheirLengthsAndPlanesUnlessParallel()
        {
            var alongX = new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(-1, 0, 0), Vector3.UnitX, 2);
            Assert.True(alongX.Intersects(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(0, -1, 0), Vector3.UnitY, 2)));
            Assert.False(alongX.Intersects(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(0, -1, 0), Vector3.UnitY, 0.5f)));
            Assert.False(alongX.Intersects(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(0, -1, 1), Vector3.UnitY, 2)));
            Assert.False(alongX.Intersects(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(-1, 1, 0), Vector3.UnitX, 2)));
            Assert.True(alongX.Intersects(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(0.5f, 0, 0), Vector3.UnitX, 2)));
            Assert.Equal(ContainmentType.Intersects, alongX.Contains(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(0, 1, 0), -Vector3.UnitY, 2)));

            // A ray ends at its length, which MonoGame's rays don't.
            Assert.False(new CYVEREX.Framework.BoundingVolumes.Ray(new Vector3(-5, 1, 1), Vector3.UnitX, 4).Intersects(new Box(Vector3.Zero, new Vector3(2))));

            var plane = new CYVEREX.Framework.BoundingVolumes.Plane(Vector3.UnitX, -1, 4);
            Assert.True(plane.Intersects(new CYVEREX.Framework.BoundingVolumes.Plane(Vector3.UnitY, -1, 4)));
            Assert.True(plane.Intersects(new CYVEREX.Framework.BoundingVolumes.Plane(-Vector3.UnitX, 1, 4)));
            Assert.False(plane.Intersects(new CYVEREX.Framework.BoundingVolumes.Plane(Vector3.UnitX * 2, -4, 4)));
            Assert.Equal(ContainmentType.Disjoint, plane.Contains(new CYVEREX.Framework.BoundingVolumes.Plane(-Vector3.UnitX, 3, 4)));
        }
    }
}
