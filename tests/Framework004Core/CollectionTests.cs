using System.Collections.Generic;
using System.Linq;
using CYVEREX.Framework.Collections;
using Xunit;

namespace Tests.Framework004Core
{
    public class CollectionTests
    {
        private readonly List<string> events = new List<string>();

        private ObservableCollection<string> Watched(params string[] items)
        {
            var collection = new ObservableCollection<string>(items);
            // The args are pooled and recycled after the handlers ran, so they are copied here.
            collection.CollectionChanged += (s, e) => this.events.Add(
                e.Action + " new=" + string.Join(",", e.NewItems) + "@" + e.NewStartingIndex
                + " old=" + string.Join(",", e.OldItems) + "@" + e.OldStartingIndex);
            return collection;
        }

        [Fact]
        public void ReportsAddRemoveReplaceAndMoveWithTheirItems()
        {
            var collection = this.Watched("a", "b");

            collection.Add("c");
            collection.Remove("a");
            collection[0] = "x";
            collection.Move(0, 1);

            Assert.Equal(new[] { "c", "x" }, collection.ToArray());
            Assert.Equal(
                new[]
                    {
                        "Add new=c@2 old=@-1",
                        "Remove new=@-1 old=a@0",
                        "Replace new=x@0 old=b@0",
                        "Move new=x@1 old=x@0"
                    },
                this.events);
        }

        [Fact]
        public void AReadOnlyKeyedCopyRefusesChangesAndSkipsAGroupItsSourceEmptied()
        {
            var source = new KeyedItemsCollection<string, int>();
            source.Add("a", 1);
            source.Add("b", 2);
            var copy = new KeyedItemsCollection<string, int>(source, true);

            Assert.Throws<System.NotSupportedException>(() => copy.Add("a", 3));
            Assert.Throws<System.NotSupportedException>(() => copy.Remove("b", 2));
            Assert.Throws<System.NotSupportedException>(() => copy.Clear());
            Assert.Equal(new[] { 1, 2 }, source.Values);

            // The copy shares the list of group a, which the source empties.
            source.Remove("a", 1);
            Assert.Equal(
                new[] { "b=2" },
                copy.Cast<CYVEREX.Framework.Collections.KeyValuePair<string, int>>().Select(p => p.Key + "=" + p.Value));
        }

        [Fact]
        public void ClearReportsAllItemsAsRemoved()
        {
            var collection = this.Watched("a", "b");

            collection.Clear();

            Assert.Empty(collection);
            Assert.Equal(new[] { "Remove new=@-1 old=a,b@-1" }, this.events);
        }

        [Fact]
        public void WatcherSeesAddedAndRemovedItemsWithIndexes()
        {
            var collection = new ObservableCollection<string>();
            var seen = new List<string>();
            new LambdaObservableCollectionWatcher<string>(collection, (item, i) => seen.Add("+" + item + i), (item, i) => seen.Add("-" + item + i));

            collection.Add("a");
            collection.Add("b");
            collection[1] = "c";

            Assert.Equal(new[] { "+a0", "+b1", "-b1", "+c1" }, seen);
        }
    }
}
