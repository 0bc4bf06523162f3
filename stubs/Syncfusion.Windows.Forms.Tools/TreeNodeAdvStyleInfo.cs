// Stands in for the Syncfusion control library (no registry serves it): the look of tree nodes
// (check boxes, plus/minus, state images …). A value not set in the style comes from its base
// style, else from the default given here.
using Syncfusion.Styles;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeNodeAdvStyleInfo : StyleInfoBase
    {
        public TreeNodeAdvStyleInfo(StyleInfoStore store)
            : base(store)
        {
        }

        public TreeNodeAdvStyleInfo(StyleInfoIdentityBase identity)
            : base(identity, new StyleInfoStore())
        {
        }

        /// <summary>The name of the base style in the tree's BaseStyles; empty for none.</summary>
        public string BaseStyle
        {
            get => Store.IsValueModified(nameof(BaseStyle)) ? (string)Store.GetValue(nameof(BaseStyle)) : string.Empty;
            set => SetValue(nameof(BaseStyle), value);
        }

        public bool ThemesEnabled { get => (bool)GetValue(nameof(ThemesEnabled), false); set => SetValue(nameof(ThemesEnabled), value); }

        public void ResetThemesEnabled() => ResetValue(nameof(ThemesEnabled));

        public bool ShouldSerializeThemesEnabled() => HasOwnValue(nameof(ThemesEnabled));

        public int NoChildrenImgIndex { get => (int)GetValue(nameof(NoChildrenImgIndex), -1); set => SetValue(nameof(NoChildrenImgIndex), value); }

        public void ResetNoChildrenImgIndex() => ResetValue(nameof(NoChildrenImgIndex));

        public bool ShouldSerializeNoChildrenImgIndex() => HasOwnValue(nameof(NoChildrenImgIndex));

        public int ClosedImgIndex { get => (int)GetValue(nameof(ClosedImgIndex), -1); set => SetValue(nameof(ClosedImgIndex), value); }

        public void ResetClosedImgIndex() => ResetValue(nameof(ClosedImgIndex));

        public bool ShouldSerializeClosedImgIndex() => HasOwnValue(nameof(ClosedImgIndex));

        public int OpenImgIndex { get => (int)GetValue(nameof(OpenImgIndex), -1); set => SetValue(nameof(OpenImgIndex), value); }

        public void ResetOpenImgIndex() => ResetValue(nameof(OpenImgIndex));

        public bool ShouldSerializeOpenImgIndex() => HasOwnValue(nameof(OpenImgIndex));

        public bool ShowOptionButton { get => (bool)GetValue(nameof(ShowOptionButton), false); set => SetValue(nameof(ShowOptionButton), value); }

        public void ResetShowOptionButton() => ResetValue(nameof(ShowOptionButton));

        public bool ShouldSerializeShowOptionButton() => HasOwnValue(nameof(ShowOptionButton));

        public bool ShowPlusMinus { get => (bool)GetValue(nameof(ShowPlusMinus), true); set => SetValue(nameof(ShowPlusMinus), value); }

        public void ResetShowPlusMinus() => ResetValue(nameof(ShowPlusMinus));

        public bool ShouldSerializeShowPlusMinus() => HasOwnValue(nameof(ShowPlusMinus));

        public bool InteractiveCheckBox { get => (bool)GetValue(nameof(InteractiveCheckBox), false); set => SetValue(nameof(InteractiveCheckBox), value); }

        public void ResetInteractiveCheckBox() => ResetValue(nameof(InteractiveCheckBox));

        public bool ShouldSerializeInteractiveCheckBox() => HasOwnValue(nameof(InteractiveCheckBox));

        public bool ShowCheckBox { get => (bool)GetValue(nameof(ShowCheckBox), false); set => SetValue(nameof(ShowCheckBox), value); }

        public void ResetShowCheckBox() => ResetValue(nameof(ShowCheckBox));

        public bool ShouldSerializeShowCheckBox() => HasOwnValue(nameof(ShowCheckBox));
    }
}
