using System;
using System.Linq;
using CYVEREX.Framework.DependencyInjection;
using Xunit;

namespace Tests.Framework004Services
{
    public class InstanceContainerTests
    {
        private interface IService
        {
        }

        private sealed class Service : IService
        {
        }

        private sealed class Consumer
        {
            public Consumer(IService service, object argument)
            {
                this.Service = service;
                this.Argument = argument;
            }

            public IService Service { get; private set; }

            public object Argument { get; private set; }
        }

        private sealed class FirstArgument
        {
        }

        private sealed class SecondArgument
        {
        }

        [Fact]
        public void ResolvesInstancesFactoriesSingletonsNamesAndArguments()
        {
            using (var container = new InstanceContainer())
            {
                var instance = new Service();
                container.RegisterType<IService>(instance);
                container.RegisterType<IService>(resolver => new Service(), "named", true);
                container.RegisterType(resolver => new Service(), true);
                container.RegisterType(resolver => new Consumer(resolver.Resolve<IService>(), null));

                // One result type, told apart only by the argument type (as RenderComponent registers renderers).
                container.RegisterType<Consumer, FirstArgument>((resolver, argument) => new Consumer(resolver.Resolve<Service>(), argument));
                container.RegisterType<Consumer, SecondArgument>((resolver, argument) => new Consumer(null, argument));

                Assert.Same(instance, container.Resolve<IService>());
                Assert.Same(container.Resolve<Service>(), container.Resolve<Service>());
                Assert.NotSame(container.Resolve<Consumer>(), container.Resolve<Consumer>());
                Assert.Same(instance, container.Resolve<Consumer>().Service);

                var named = container.Resolve<IService>("named");
                Assert.NotSame(instance, named);
                Assert.Same(named, container.For<IService>().Named("named").Resolve());

                var first = new FirstArgument();
                var second = new SecondArgument();
                var withFirst = container.Resolve<Consumer, FirstArgument>(first);
                Assert.Same(first, withFirst.Argument);
                Assert.Same(container.Resolve<Service>(), withFirst.Service);
                Assert.Same(second, container.Resolve<Consumer, SecondArgument>(second).Argument);
                Assert.Same(second, container.For<Consumer>().With(second).Resolve().Argument);

                // Every registration of the type, named or not (as ContentService finds its asset factories).
                var all = container.ResolveAll<IService>();
                Assert.Equal(2, all.Count);
                Assert.Contains(instance, all);
                Assert.Contains(named, all);
                Assert.Empty(container.ResolveAll<IDisposable>());
            }
        }

        [Fact]
        public void UnknownRegistrationsFailWithTheContainersError()
        {
            using (var container = new InstanceContainer())
            {
                container.RegisterType<IService>(new Service());
                container.RegisterType<Consumer, FirstArgument>((resolver, argument) => new Consumer(null, argument));

                Assert.Throws<InvalidOperationException>(() => container.Resolve<Service>());
                Assert.Throws<InvalidOperationException>(() => container.Resolve<IService>("missing"));
                Assert.Throws<InvalidOperationException>(() => container.Resolve<Consumer>());
                Assert.Throws<InvalidOperationException>(() => container.Resolve<Consumer, SecondArgument>(new SecondArgument()));
                Assert.Throws<InvalidOperationException>(() => container.RegisterType<IService>(new Service()));

                Service service;
                Assert.False(container.TryResolve(out service));
                Assert.Null(service);
                IService found;
                Assert.True(container.TryResolve(out found));
                Assert.NotNull(found);
            }
        }
    }
}
