using System.Collections.Generic;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Hierarchy;

namespace Tests.Framework004Core
{
    /// <summary>A game object that records its enter/leave hooks into a shared log.</summary>
    internal sealed class LoggingObject : GameObject
    {
        private readonly string name;
        private readonly List<string> log;

        public LoggingObject(string name, List<string> log)
            : base(null, null)
        {
            this.name = name;
            this.log = log;
        }

        protected override void OnAddedToGame() => this.log.Add("+" + this.name);

        protected override void OnRemovedFromGame() => this.log.Add("-" + this.name);

        public override string ToString() => this.name;
    }

    internal sealed class LoggingFunctionality : Functionality
    {
        private readonly string name;
        private readonly List<string> log;

        public LoggingFunctionality(string name, List<string> log)
        {
            this.name = name;
            this.log = log;
        }

        protected override void OnAddedToGame() => this.log.Add("+" + this.name);

        protected override void OnRemovedFromGame() => this.log.Add("-" + this.name);
    }

    /// <summary>A dependency object with one int and one string property.</summary>
    internal sealed class Node : DependencyObject
    {
        public static readonly DependencyProperty<int> NumberProperty = DependencyProperty.Register<int>("Number", typeof(Node));
        public static readonly DependencyProperty<string> TextProperty = DependencyProperty.Register<string>("Text", typeof(Node));

        public int Number
        {
            get => this.GetDependencyPropertyValue(NumberProperty).Value;
            set => this.GetDependencyPropertyValue(NumberProperty).Value = value;
        }

        public string Text
        {
            get => this.GetDependencyPropertyValue(TextProperty).Value;
            set => this.GetDependencyPropertyValue(TextProperty).Value = value;
        }
    }
}
