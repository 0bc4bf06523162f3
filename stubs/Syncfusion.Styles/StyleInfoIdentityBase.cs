// Stands in for the Syncfusion control library (no registry serves it): who a style belongs to;
// it names the base styles the style takes the values from that it does not hold itself.
namespace Syncfusion.Styles
{
    public abstract class StyleInfoIdentityBase
    {
        /// <summary>The base styles of <paramref name="thisStyleInfo"/>, nearest first.</summary>
        public abstract StyleInfoBase[] GetBaseStyles(StyleInfoBase thisStyleInfo);
    }
}
