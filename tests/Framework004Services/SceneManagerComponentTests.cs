using CYVEREX.Framework;
using CYVEREX.Framework.DependencyInjection;
using CYVEREX.Framework.Hierarchy;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests.Framework004Services
{
    public class SceneManagerComponentTests
    {
        [Fact]
        public void ScenesEnterTheGameGetUpdatedAndLeaveWhenRemoved()
        {
            var game = TestGame.Instance;
            using (var container = new InstanceContainer())
            using (var component = new SceneManagerComponent(game, container))
            {
                game.Components.Add(component);
                try
                {
                    var scene = new GameObject(null, null);
                    var child = new GameObject(null, null);
                    scene.Children.Add(child);
                    int sceneUpdates = 0, childUpdates = 0, gameUpdates = 0;
                    scene.CreateCommandBinding(GameCommands.UpdateCommand).Executed += (sender, e) => sceneUpdates++;
                    child.CreateCommandBinding(GameCommands.UpdateCommand).Executed += (sender, e) => childUpdates++;

                    container.Resolve<ISceneManager>().Scenes.Add(scene);
                    game.OnUpdate = gameTime => gameUpdates++;
                    game.Frame();
                    game.Frame();

                    Assert.True(scene.IsInGame);
                    Assert.True(child.IsInGame);
                    Assert.True(gameUpdates >= 2);
                    Assert.Equal(gameUpdates, sceneUpdates);
                    Assert.Equal(gameUpdates, childUpdates);

                    container.Resolve<ISceneManager>().Scenes.Remove(scene);
                    Assert.False(scene.IsInGame);
                    Assert.False(child.IsInGame);
                    game.Frame();
                    Assert.True(gameUpdates > sceneUpdates);
                }
                finally
                {
                    game.OnUpdate = null;
                    game.Components.Remove(component);
                }
            }
        }
    }
}
