namespace CYVEREX.Framework.UI.Templates
{
    using Bindings;
    using TalriTia.Net.Annotations;
    using Hierarchy;
    using Microsoft.Xna.Framework;
    using Render.Sprites;

    /// <summary>
    ///   A <see cref="Functionality" /> that allows updating the <see cref="SpriteRenderer.ClipRegion" />
    ///   of a gauge of a <see cref="ProgressBar" /> according to its <see cref="ProgressBar.Value" />,
    ///   its <see cref="ProgressBar.MaximumValue" />, its <see cref="ProgressBar.Position" />,
    ///   and its <see cref="ProgressBar.IsVertical" />.
    /// </summary>
    public class ProgressBarClipRegionUpdater : Functionality
    {
        /// <summary>
        /// Changing any of these four properties recomputes the gauge's clip region through the
        /// callbacks registered in the constructor.
        /// </summary>
        [UsedImplicitly]
        public static readonly DependencyProperty<bool> IsVerticalProgressBarProperty =
            DependencyProperty.Register<bool>("IsVerticalProgressBar", typeof(ProgressBarClipRegionUpdater));
        [UsedImplicitly]
        public static readonly DependencyProperty<int> MaximumProgressBarValueProperty =
            DependencyProperty.Register<int>("MaximumProgressBarValue", typeof(ProgressBarClipRegionUpdater));
        [UsedImplicitly]
        public static readonly DependencyProperty<Vector2> PositionProperty =
            DependencyProperty.Register<Vector2>("Position", typeof(ProgressBarClipRegionUpdater));
        [UsedImplicitly]
        public static readonly DependencyProperty<int> ProgressBarValueProperty =
            DependencyProperty.Register<int>("ProgressBarValue", typeof(ProgressBarClipRegionUpdater));

        private readonly SpriteRenderer _gauge;

        private readonly DependencyPropertyValue<bool> _isVerticalProgressBar;
        private readonly DependencyPropertyValue<int> _maximumProgressBarValue;
        private readonly DependencyPropertyValue<Vector2> _position;
        private readonly DependencyPropertyValue<int> _progressBarValue;

        /// <summary>
        ///   Initializes a new <see cref="ProgressBarClipRegionUpdater" />.
        /// </summary>
        /// <param name="gauge"> The <see cref="SpriteRenderer" /> representing the gauge of a <see cref="ProgressBar" />. </param>
        public ProgressBarClipRegionUpdater([NotNull] SpriteRenderer gauge)
        {
            _position = GetDependencyPropertyValue<Vector2>(PositionProperty);
            _position.AddValueChangedCallback(UpdateClipRegion);

            _progressBarValue = GetDependencyPropertyValue<int>(ProgressBarValueProperty);
            _progressBarValue.AddValueChangedCallback(OnProgressBarValueChanged);

            _maximumProgressBarValue = GetDependencyPropertyValue<int>(MaximumProgressBarValueProperty);
            _maximumProgressBarValue.AddValueChangedCallback(UpdateClipRegion);

            _isVerticalProgressBar = GetDependencyPropertyValue<bool>(IsVerticalProgressBarProperty);
            _isVerticalProgressBar.AddValueChangedCallback(UpdateClipRegion);

            _gauge = gauge;
        }

        /// <summary>
        ///   Gets or sets a value indicating whether the progress the progress is filled
        ///   vertically (bottom up) or horizontally (left to right).
        /// </summary>
        public bool IsVerticalProgressBar
        {
            get { return _isVerticalProgressBar.Value; }
            set { _isVerticalProgressBar.Value = value; }
        }

        /// <summary>
        ///   Gets or sets the maximum value of the progress bar that should happen
        ///   if <see cref="ProgressBarValue" /> is equal to <see cref="MaximumProgressBarValue" />.
        /// </summary>
        public int MaximumProgressBarValue
        {
            get { return _maximumProgressBarValue.Value; }
            set { _maximumProgressBarValue.Value = value; }
        }

        /// <summary>
        ///   Gets or sets the position of the <see cref="ProgressBar" />.
        /// </summary>
        public Vector2 Position
        {
            get { return _position.Value; }
            set { _position.Value = value; }
        }

        /// <summary>
        ///   Gets or sets the actual value the <see cref="ProgressBar" /> should visualize.
        /// </summary>
        public int ProgressBarValue
        {
            get { return _progressBarValue.Value; }
            set { _progressBarValue.Value = value; }
        }

        /// <summary>
        /// The overloads only adapt each property's callback signature. Old and new values are
        /// ignored and the region is recomputed from the current values.
        /// </summary>
        private void UpdateClipRegion(bool oldValue, bool newValue)
        {
            UpdateClipRegion();
        }
        private void UpdateClipRegion(int oldValue, int newValue)
        {
            UpdateClipRegion();
        }
        private void UpdateClipRegion(Vector2 oldValue, Vector2 newValue)
        {
            UpdateClipRegion();
        }
        private void OnProgressBarValueChanged(int oldValue, int newValue)
        {
            UpdateClipRegion();
        }

        private void UpdateClipRegion()
        {
            // At the maximum the clip is removed and the whole gauge frame is drawn. This also
            // covers a maximum of 0 with a value of 0, which never reaches the divisions below.
            var value = _progressBarValue.Value;
            if (value == MaximumProgressBarValue)
            {
                _gauge.ClipRegion = null;
                return;
            }
            var position = _position.Value;
            Rectangle region;
            if (_isVerticalProgressBar)
            {
                var frameHeight = _gauge.CurrentState.FrameHeight;
                // The filled height is truncated to whole pixels and the region is moved down by
                // the unfilled part, so the gauge fills bottom up. Example: frame height 100,
                // maximum 40 and value 10 give a height of 25 and an offset of 75.
                var height = (int) (frameHeight / (float) MaximumProgressBarValue * value);
                // position is a copy of the Vector2 struct, so this does not change the Position
                // property.
                position.Y = position.Y + (frameHeight - height);
                region = new Rectangle((int) position.X, (int) position.Y, _gauge.CurrentState.FrameWidth,
                                       height);
            }
            else
            {
                // The filled width is truncated and clipped from the left edge. Example: frame
                // width 200, maximum 50 and value 20 give 200 / 50 * 20 = 80 pixels.
                var width = (int) (_gauge.CurrentState.FrameWidth / (float) MaximumProgressBarValue * value);
                region = new Rectangle((int) position.X, (int) position.Y, width,
                                       _gauge.CurrentState.FrameHeight);
            }

            _gauge.ClipRegion = region;
        }
    }
}
