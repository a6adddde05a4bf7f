using System.Collections.Generic;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Typing;
using Xunit;

namespace Tests.Framework004Core
{
    public class HierarchyTests
    {
        private readonly List<string> log = new List<string>();

        [Fact]
        public void SubtreeEntersAndLeavesTheGame()
        {
            // scene > a > (f, b)
            var scene = new LoggingObject("scene", this.log);
            var a = new LoggingObject("a", this.log);
            var b = new LoggingObject("b", this.log);
            var f = new LoggingFunctionality("f", this.log);
            scene.Children.Add(a);
            a.Functionalities.Add(f);
            a.Children.Add(b);

            Assert.Equal(new GameEntity[] { f, b }, a.ChildEntities);
            Assert.Same(a, f.Parent);
            Assert.Same(a, b.Parent);
            Assert.False(f.IsInGame);

            scene.SaveCommandBindings(true);

            // Every hook sees its whole subtree in the game: children's hooks run before their parent's.
            Assert.True(scene.IsInGame && a.IsInGame && b.IsInGame && f.IsInGame);
            Assert.Equal(new[] { "+b", "+f", "+a", "+scene" }, this.log);

            this.log.Clear();
            scene.SaveCommandBindings(false);

            Assert.False(scene.IsInGame || a.IsInGame || b.IsInGame || f.IsInGame);
            Assert.Equal(new[] { "-scene", "-a", "-f", "-b" }, this.log);
        }

        [Fact]
        public void ChildrenAddedToOrRemovedFromAnInGameObjectFollowIt()
        {
            var scene = new LoggingObject("scene", this.log);
            scene.SaveCommandBindings(true);
            var child = new LoggingObject("child", this.log);
            var grandchild = new LoggingFunctionality("grandchild", this.log);
            child.Functionalities.Add(grandchild);
            this.log.Clear();

            scene.Children.Add(child);
            Assert.True(grandchild.IsInGame);
            Assert.Equal(new[] { "+grandchild", "+child" }, this.log);

            this.log.Clear();
            scene.Children[0] = new LoggingObject("other", this.log);
            Assert.Equal(new[] { "-child", "-grandchild", "+other" }, this.log);
            Assert.False(child.IsInGame);
            Assert.Null(child.Parent);
            Assert.Single(scene.ChildEntities);

            this.log.Clear();
            scene.Children.Clear();
            Assert.Equal(new[] { "-other" }, this.log);
            Assert.Empty(scene.ChildEntities);
        }

        [Fact]
        public void EnteringTwiceRunsTheHooksOnce()
        {
            var scene = new LoggingObject("scene", this.log);

            scene.SaveCommandBindings(true);
            scene.SaveCommandBindings(true);
            scene.SaveCommandBindings(false);
            scene.SaveCommandBindings(false);

            Assert.Equal(new[] { "+scene", "-scene" }, this.log);
        }

        [Fact]
        public void DisposingAnInGameEntityTakesItOutOfTheGame()
        {
            var scene = new LoggingObject("scene", this.log);
            scene.SaveCommandBindings(true);
            bool disposed = false;
            scene.Disposed += (s, e) => disposed = true;

            scene.Dispose();

            Assert.True(disposed);
            Assert.False(scene.IsInGame);
            Assert.Equal(new[] { "+scene", "-scene" }, this.log);
        }

        [Fact]
        public void AnObjectOfADerivedTypeIsImplementedOnceItsFunctionalitiesAreAddedLater()
        {
            var baseType = new GameObjectType(new FunctionalityExistsCondition(typeof(Functionality)), null);
            var derivedType = new GameObjectType(new FunctionalityExistsCondition(typeof(LoggingFunctionality)), baseType);
            var gameObject = new LoggingObject("object", this.log);
            var typed = new GameObjectInterface(derivedType, gameObject);

            gameObject.Functionalities.Add(new Functionality());
            Assert.False(typed.IsImplemented);

            gameObject.Functionalities.Add(new LoggingFunctionality("f", this.log));
            Assert.True(typed.IsImplemented);

            gameObject.Functionalities.RemoveAt(0);
            Assert.False(typed.IsImplemented);
        }
    }
}
