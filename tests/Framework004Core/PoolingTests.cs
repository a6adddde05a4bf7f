using System.Collections.Generic;
using CYVEREX.Framework;
using Xunit;

namespace Tests.Framework004Core
{
    public class PoolingTests
    {
        private sealed class Item : ReusableObject
        {
            public int Released;
            public int Disposals;

            protected override void OnReleased() => this.Released++;

            protected override void OnDisposed(bool disposing) => this.Disposals++;
        }

        private sealed class ItemFactory : ReusableObjectFactory<Item>
        {
            public readonly List<string> Log = new List<string>();

            public Item Take() => this.GetInstance();

            protected override Item CreateNewInstance()
            {
                this.Log.Add("create");
                return new Item();
            }

            protected override void OnInstanceAdded(Item instance) => this.Log.Add("added");

            protected override void OnInstanceReleased(Item instance) => this.Log.Add("released");
        }

        [Fact]
        public void DisposedInstanceGoesBackToItsFactoryAndIsHandedOutAgain()
        {
            var factory = new ItemFactory();
            Item raised = null;
            factory.InstanceReleased += (s, item) => raised = item;

            Item first = factory.Take();
            first.Dispose();
            Item second = factory.Get();

            Assert.Same(first, second);
            Assert.Same(first, raised);
            Assert.Equal(1, first.Released);
            Assert.Equal(0, first.Disposals);
            Assert.Equal(new[] { "create", "added", "released", "added" }, factory.Log);
        }

        [Fact]
        public void FactoryDisposesPooledAndHandedOutInstancesForGood()
        {
            var factory = new ItemFactory();
            Item pooled = factory.Take();
            Item inUse = factory.Take();
            pooled.Dispose();

            factory.Dispose();

            Assert.Equal(1, pooled.Disposals);
            Assert.Equal(1, inUse.Disposals);
            inUse.Dispose();
            Assert.Equal(1, inUse.Disposals);
        }

        [Fact]
        public void ObjectWithoutFactoryIsDisposedOnce()
        {
            var item = new Item();
            int raised = 0;
            item.Disposed += (s, e) => raised++;

            item.Dispose();
            item.Dispose();

            Assert.Equal(1, item.Disposals);
            Assert.Equal(0, item.Released);
            Assert.Equal(1, raised);
        }
    }
}
