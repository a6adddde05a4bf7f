using TalriTia.Net.Annotations;
using CYVEREX.Framework.Collections;

namespace CYVEREX.Framework.Render {
    public sealed class RenderPassCollection : ObservableCollection<RenderPass> {
        /// <summary>
        /// Both overrides only forward to the base collection. They add the rule that a pass must
        /// not be null.
        /// </summary>
        public override void Insert(int index, [NotNull] RenderPass item) {
            base.Insert(index, item);
        }

        protected override void SetItem(int index, [NotNull] RenderPass item) {
            base.SetItem(index, item);
        }
    }
}
