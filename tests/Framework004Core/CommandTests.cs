using System;
using System.Collections.Generic;
using CYVEREX.Framework;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Hierarchy;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Framework004Core
{
    public class CommandTests
    {
        private static readonly RoutedCommand<int> DirectCommand =
            new RoutedCommand<int>("Direct", typeof(CommandTests), CommandRoutingStrategy.Direct, HierarchyRange.Self);

        private static readonly RoutedCommand<int> BubbleCommand =
            new RoutedCommand<int>("Bubble", typeof(CommandTests), CommandRoutingStrategy.Bubble, HierarchyRange.SelfAndDescendants);

        private readonly List<string> log = new List<string>();
        private readonly LoggingObject scene;
        private readonly LoggingObject a;
        private readonly LoggingObject b;

        public CommandTests()
        {
            // scene > a > b, with the scene's update binding created as SceneManager does.
            this.scene = new LoggingObject("scene", this.log);
            this.a = new LoggingObject("a", this.log);
            this.b = new LoggingObject("b", this.log);
            this.scene.Children.Add(this.a);
            this.a.Children.Add(this.b);
            this.scene.CreateCommandBinding(GameCommands.UpdateCommand);
        }

        private void Trace<T>(GameEntity entity, RoutedCommand<T> command, Action<PreviewExecutedEventArgs<T>> preview = null, Action<ExecutedEventArgs<T>> executed = null)
        {
            CommandBinding<T> binding = entity.GetCommandBinding(command) ?? entity.CreateCommandBinding(command);
            binding.PreviewExecuted += (s, e) =>
                {
                    this.log.Add("preview " + entity);
                    preview?.Invoke(e);
                };
            binding.Executed += (s, e) =>
                {
                    this.log.Add("executed " + entity);
                    executed?.Invoke(e);
                };
        }

        private void EnterGame()
        {
            this.scene.SaveCommandBindings(true);
            this.log.Clear();
        }

        [Fact]
        public void WaterfallRunsPreviewsDownAndExecutedUpTheTree()
        {
            this.Trace(this.a, GameCommands.UpdateCommand);
            this.Trace(this.b, GameCommands.UpdateCommand);
            this.EnterGame();

            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());

            Assert.Equal(new[] { "preview a", "preview b", "executed b", "executed a" }, this.log);
        }

        [Fact]
        public void WaterfallPassesThroughBindingsWithoutHandlers()
        {
            this.a.CreateCommandBinding(GameCommands.UpdateCommand);
            this.Trace(this.b, GameCommands.UpdateCommand);
            this.EnterGame();

            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());

            Assert.Equal(new[] { "preview b", "executed b" }, this.log);
        }

        [Fact]
        public void WaterfallPreviewThatStopsRoutingSkipsTheSubtreeOnly()
        {
            var sibling = new LoggingObject("sibling", this.log);
            this.scene.Children.Add(sibling);
            this.Trace(this.a, GameCommands.UpdateCommand, p => p.ContinueRouting = false);
            this.Trace(this.b, GameCommands.UpdateCommand);
            this.Trace(sibling, GameCommands.UpdateCommand);
            this.EnterGame();

            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());

            Assert.Equal(new[] { "preview a", "preview sibling", "executed sibling" }, this.log);
        }

        [Fact]
        public void WaterfallReachesBindingsOfEntitiesAddedInGameAndCreatedInGame()
        {
            this.EnterGame();
            var late = new LoggingObject("late", this.log);
            this.Trace(late, GameCommands.UpdateCommand);
            this.b.Children.Add(late);
            this.log.Clear();

            // A binding created on an in-game entity between the scene and "late" takes "late" below it.
            this.Trace(this.a, GameCommands.UpdateCommand, p => p.ContinueRouting = false);
            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());
            Assert.Equal(new[] { "preview a" }, this.log);

            this.a.Children.Remove(this.b);
            this.a.GetCommandBinding(GameCommands.UpdateCommand).IsEnabled = false;
            this.log.Clear();
            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());
            Assert.Empty(this.log);
        }

        [Fact]
        public void ABindingDisabledWhileItsCommandRoutesLeavesTheTreeWhenTheRouteEnds()
        {
            var sibling = new LoggingObject("sibling", this.log);
            this.scene.Children.Add(sibling);
            this.Trace(sibling, GameCommands.UpdateCommand);
            this.Trace(this.a, GameCommands.UpdateCommand, p => sibling.GetCommandBinding(GameCommands.UpdateCommand).IsEnabled = false);
            this.EnterGame();

            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());
            Assert.Equal(new[] { "preview a", "executed a", "preview sibling", "executed sibling" }, this.log);

            this.log.Clear();
            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());
            Assert.Equal(new[] { "preview a", "executed a" }, this.log);
        }

        [Fact]
        public void WaterfallWithoutBindingOnTheTargetThrows()
        {
            this.EnterGame();

            Assert.Throws<InvalidOperationException>(() => GameCommands.UpdateCommand.Execute(this.a, new GameTime()));

            // The throw leaves the command marked as routing (CommandManager.ExecutedCommand) until the next
            // route of it finishes; that route keeps the other tests' handler changes from being deferred.
            GameCommands.UpdateCommand.Execute(this.scene, new GameTime());
        }

        [Fact]
        public void DirectReachesTheTargetOnly()
        {
            this.Trace(this.a, DirectCommand);
            this.Trace(this.b, DirectCommand, executed: e => e.Handled = true);
            this.EnterGame();

            Assert.True(DirectCommand.Execute(this.b, 1));
            Assert.Equal(new[] { "preview b", "executed b" }, this.log);
        }

        [Fact]
        public void BubbleClimbsUntilHandled()
        {
            int seenByA = 0;
            this.Trace(this.b, BubbleCommand);
            this.Trace(this.a, BubbleCommand, executed: e =>
                {
                    seenByA = e.Parameter;
                    e.Handled = true;
                });
            this.Trace(this.scene, BubbleCommand);
            this.EnterGame();

            Assert.True(BubbleCommand.Execute(this.b, 7));
            Assert.Equal(new[] { "preview b", "executed b", "preview a", "executed a" }, this.log);
            Assert.Equal(7, seenByA);
        }

        [Fact]
        public void BubblePreviewThatStopsRoutingEndsTheRoute()
        {
            this.Trace(this.b, BubbleCommand, p => p.ContinueRouting = false);
            this.Trace(this.a, BubbleCommand);
            this.EnterGame();

            Assert.False(BubbleCommand.Execute(this.b, 1));
            Assert.Equal(new[] { "preview b" }, this.log);
        }

        [Fact]
        public void ExecutingOnAnEntityOutsideTheGameThrows()
        {
            this.Trace(this.a, DirectCommand);

            Assert.Throws<InvalidOperationException>(() => DirectCommand.Execute(this.a, 1));

            this.EnterGame();
            this.scene.SaveCommandBindings(false);
            Assert.Throws<InvalidOperationException>(() => DirectCommand.Execute(this.a, 1));
            Assert.Empty(this.log.FindAll(l => l.StartsWith("preview") || l.StartsWith("executed")));
        }
    }
}
