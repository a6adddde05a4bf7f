using System;
using System.Collections.Generic;
using CYVEREX.Framework;
using CYVEREX.Framework.BoundingVolumes;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Framework004Services
{
    public class IntersectionAndMovementTests
    {
        /// <summary>Runs <paramref name="test"/> with <paramref name="scene"/> in the game of a scene manager component.</summary>
        private static void InGame(GameObject scene, Action test)
        {
            var game = TestGame.Instance;
            using (var container = new InstanceContainer())
            using (var component = new SceneManagerComponent(game, container))
            {
                game.Components.Add(component);
                try
                {
                    container.Resolve<ISceneManager>().Scenes.Add(scene);
                    game.Frame();
                    Assert.True(scene.IsInGame);
                    test();
                }
                finally
                {
                    game.Components.Remove(component);
                }
            }
        }

        private static GameObject CreateTarget(GameObject scene, List<string> hits, string name)
        {
            var target = new GameObject(null, null);
            scene.Children.Add(target);
            target.CreateCommandBinding(GameCommands.HandleIntersectionCommand).Executed +=
                (sender, e) => hits.Add(name + "<" + (e.Parameter == scene.Children[0] ? "a" : "b"));
            return target;
        }

        [Fact]
        public void OverlappingObjectsAreToldOfEachOtherAndObjectsApartAreNot()
        {
            var scene = new GameObject(null, null);
            var detection = new IntersectionDetection();
            scene.Functionalities.Add(detection);
            var hits = new List<string>();
            var a = CreateTarget(scene, hits, "a");
            var b = CreateTarget(scene, hits, "b");

            InGame(scene, () =>
            {
                detection.GameObjects.Add(a);
                detection.GameObjects.Add(b);

                // The objects get their volumes after joining the detector, and another functionality after that.
                var volumeA = new IntersectionVolume();
                var volumeB = new IntersectionVolume();
                a.Functionalities.Add(volumeA);
                b.Functionalities.Add(volumeB);
                a.Functionalities.Add(new Functionality());
                b.Functionalities.Add(new Functionality());

                var sphereB = new Sphere(new Vector3(10, 0, 0), 1);
                volumeA.BoundingVolume = new Sphere(Vector3.Zero, 1);
                volumeB.BoundingVolume = sphereB;
                TestGame.Instance.Frame();
                Assert.Empty(hits);

                sphereB.Position = new Vector3(1.5f, 0, 0);
                TestGame.Instance.Frame();
                Assert.Equal(new[] { "a<b", "b<a" }, hits);

                // Once tested, an object is tested again only after it changes.
                TestGame.Instance.Frame();
                Assert.Equal(2, hits.Count);
            });
        }

        [Fact]
        public void RemovedObjectsAreNoLongerTested()
        {
            var scene = new GameObject(null, null);
            var detection = new IntersectionDetection();
            scene.Functionalities.Add(detection);
            var hits = new List<string>();
            var a = CreateTarget(scene, hits, "a");
            var b = CreateTarget(scene, hits, "b");
            var volumeA = new IntersectionVolume { BoundingVolume = new Sphere(Vector3.Zero, 1) };
            var sphereB = new Sphere(new Vector3(10, 0, 0), 1);
            a.Functionalities.Add(volumeA);
            b.Functionalities.Add(new IntersectionVolume { BoundingVolume = sphereB });

            InGame(scene, () =>
            {
                detection.GameObjects.Add(a);
                detection.GameObjects.Add(b);
                // Changed before it left, it is still not tested.
                sphereB.Position = new Vector3(1, 0, 0);
                detection.GameObjects.Remove(b);
                sphereB.Position = Vector3.Zero;
                TestGame.Instance.Frame();
                Assert.Empty(hits);

                detection.GameObjects.Add(b);
                detection.GameObjects[1] = CreateTarget(scene, hits, "c");
                sphereB.Position = new Vector3(0.5f, 0, 0);
                TestGame.Instance.Frame();
                Assert.Empty(hits);
            });
        }

        [Fact]
        public void AnObjectMovedByAHandlerDuringTheUpdateIsTestedAgainAtTheNext()
        {
            var scene = new GameObject(null, null);
            var detection = new IntersectionDetection();
            scene.Functionalities.Add(detection);
            var hits = new List<string>();
            var a = new GameObject(null, null);
            scene.Children.Add(a);
            var sphereA = new Sphere(Vector3.Zero, 1);
            a.Functionalities.Add(new IntersectionVolume { BoundingVolume = sphereA });
            // The first overlap makes a step aside, still overlapping b.
            a.CreateCommandBinding(GameCommands.HandleIntersectionCommand).Executed += (sender, e) =>
            {
                hits.Add("a moved");
                sphereA.Position = new Vector3(-0.2f, 0, 0);
            };
            var b = CreateTarget(scene, hits, "b");
            var sphereB = new Sphere(new Vector3(10, 0, 0), 1);
            b.Functionalities.Add(new IntersectionVolume { BoundingVolume = sphereB });

            InGame(scene, () =>
            {
                detection.GameObjects.Add(a);
                detection.GameObjects.Add(b);
                sphereB.Position = new Vector3(1.5f, 0, 0);
                TestGame.Instance.Frame();
                Assert.Equal(new[] { "a moved", "b<a" }, hits);

                TestGame.Instance.Frame();
                Assert.Equal(new[] { "a moved", "b<a", "b<a", "a moved" }, hits);
            });
        }

        [Fact]
        public void MovementCommandsMoveAndTurnAMovableObject()
        {
            var scene = new GameObject(null, null);
            var mover = new GameObject(null, null);
            scene.Children.Add(mover);
            mover.Functionalities.Add(new Attitude());
            mover.CreateCommandBinding(MovementCommands.TurnLeftCommand);
            mover.CreateCommandBinding(MovementCommands.MoveForwardCommand);
            var movable = (MovableObject)mover;
            Assert.True(movable.IsImplemented);
            Assert.Contains((MovableObject)mover, new List<MovableObject> { movable });

            InGame(scene, () =>
            {
                MovementCommands.TurnLeftCommand.Execute(mover, MathHelper.PiOver2);
                MovementCommands.MoveForwardCommand.Execute(mover, 2);

                // Turned to face left (-X), it moves that way.
                Assert.True(Vector3.Distance(new Vector3(-2, 0, 0), movable.Position) < 1e-4f, movable.Position.ToString());

                TestGame.Instance.Frame();
                var world = movable.WorldMatrix;
                Assert.True(Vector3.Distance(movable.Position, world.Translation) < 1e-4f, world.ToString());
                Assert.True(Vector3.Distance(Vector3.Left, Vector3.TransformNormal(Vector3.Forward, world)) < 1e-4f, world.ToString());
            });
        }
    }
}
