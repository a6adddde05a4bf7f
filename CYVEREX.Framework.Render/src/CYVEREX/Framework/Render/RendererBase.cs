using TalriTia.Net.Annotations;
using Microsoft.Xna.Framework;
using CYVEREX.Framework.Bindings;
using CYVEREX.Framework.Commands;
using CYVEREX.Framework.Hierarchy;
using CYVEREX.Framework.Render.Sprites;
using CYVEREX.Framework.Templates;

namespace CYVEREX.Framework.Render {
    /// <summary>
    /// Base for renderers that draw each time the render command runs, but only while IsVisible is
    /// true.
    /// </summary>
    public abstract class RendererBase : Functionality {
        #region Variables

        /// <summary>
        /// Visibility defaults to true.
        /// </summary>
        [UsedImplicitly] public static readonly DependencyProperty<bool> VisibilityProperty = DependencyProperty.Register(
                                                    "Visibility", typeof(RendererBase), () => true);

        [NotNull] private readonly DependencyPropertyValue<bool> _visibilityValue;

        private bool _isSubscribed;
        private CommandBinding<GameTime> _renderCommandBinding;

        #endregion
        #region Constructors

        internal RendererBase([CanBeNull] IResourceDisposeManager disposeManager)
            : base(disposeManager, null) {
            _visibilityValue = GetDependencyPropertyValue(VisibilityProperty);
            _visibilityValue.AddValueChangedCallback(OnIsVisibleChanged);
        }

        #endregion
        #region Properties

        [UsedImplicitly]
        public bool IsVisible {
            get { return _visibilityValue.Value; }
            set { _visibilityValue.Value = value; }
        }

        #endregion
        #region Methods
        
        protected abstract void OnRenderCommandExecuted([NotNull] GameTime gameTime);

        protected virtual void OnIsVisibleChanged(bool oldValue, bool newValue) { }

        /// <summary>
        /// Idempotent. The binding is created once and reused across later subscribe and
        /// unsubscribe cycles. The flag stops the handler from being added twice, which would draw
        /// twice per command.
        /// </summary>
        protected void SubscribeToRenderCommand() {
            if (_isSubscribed) {
                return;
            }

            if (_renderCommandBinding == null) {
                _renderCommandBinding = CreateCommandBinding<GameTime>(RenderCommands.RenderCommand);
            }

            _renderCommandBinding.Executed += OnRenderCommandExecuted;
            _isSubscribed = true;
        }

        /// <summary>
        /// Does nothing when not subscribed, including before any binding has been created.
        /// </summary>
        protected void UnsubscribeFromRenderCommand() {
            if (!_isSubscribed) {
                return;
            }

            _renderCommandBinding.Executed -= OnRenderCommandExecuted;
            _isSubscribed = false;
        }

        /// <summary>
        /// Visibility is checked on every command, so hiding a renderer stops drawing without
        /// unsubscribing it.
        /// </summary>
        private void OnRenderCommandExecuted([NotNull] object sender, [NotNull] ExecutedEventArgs<GameTime> e) {
            if (!_visibilityValue.Value) {
                return;
            }

            OnRenderCommandExecuted(e.Parameter);
        }
        #endregion
    }
}
