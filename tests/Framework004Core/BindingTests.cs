using CYVEREX.Framework.Bindings;
using Xunit;

namespace Tests.Framework004Core
{
    public class BindingTests
    {
        [Fact]
        public void OneWayBindingCarriesSourceToTargetOnly()
        {
            var source = new Node { Number = 1 };
            var target = new Node();

            target.SetBinding(Node.NumberProperty, source, Node.NumberProperty, BindingMode.OneWay);
            Assert.Equal(1, target.Number);

            source.Number = 2;
            Assert.Equal(2, target.Number);

            target.Number = 5;
            Assert.Equal(2, source.Number);
        }

        [Fact]
        public void TwoWayBindingCarriesBothWaysUntilCleared()
        {
            var source = new Node { Number = 1 };
            var target = new Node();

            target.SetBinding(Node.NumberProperty, source, Node.NumberProperty, BindingMode.TwoWay);
            source.Number = 3;
            Assert.Equal(3, target.Number);
            target.Number = 4;
            Assert.Equal(4, source.Number);

            target.ClearBinding(Node.NumberProperty);
            Assert.False(target.IsDataBound(Node.NumberProperty));
            source.Number = 7;
            Assert.Equal(4, target.Number);
            target.Number = 8;
            Assert.Equal(7, source.Number);
        }

        [Fact]
        public void ConverterBindingConvertsBothWays()
        {
            var source = new Node { Number = 2 };
            var target = new Node();
            var converter = new LambdaConverter<int, string>(n => "#" + n, s => int.Parse(s.Substring(1)), null, true);

            target.SetBinding(Node.TextProperty, source, Node.NumberProperty, converter);
            Assert.Equal("#2", target.Text);

            source.Number = 12;
            Assert.Equal("#12", target.Text);

            target.Text = "#40";
            Assert.Equal(40, source.Number);
        }
    }
}
