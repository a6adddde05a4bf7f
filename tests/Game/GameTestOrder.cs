using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Tests.Game.GameTestOrder", "Tests")]

namespace Tests.Game
{
    /// <summary>
    /// Runs the game's collection before every other one (the others keep xunit's order), and its tests in the order they
    /// are written. The game's last test disposes the real game, and MonoGame DesktopGL's platform quits SDL when a game is
    /// disposed, which closes every window and graphics device of the process: a <see cref="TestGame"/> made before that
    /// would be left without one, while one made afterwards starts afresh.
    /// </summary>
    public sealed class GameTestOrder : ITestCollectionOrderer, ITestCaseOrderer
    {
        public const string CollectionName = "Game";

        private readonly DefaultTestCollectionOrderer defaultOrder = new DefaultTestCollectionOrderer();

        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return this.defaultOrder.OrderTestCollections(testCollections)
                .OrderBy(collection => collection.DisplayName == CollectionName ? 0 : 1);
        }

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases)
            where TTestCase : ITestCase
        {
            return testCases.OrderBy(testCase => ((IReflectionMethodInfo)testCase.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }
}
