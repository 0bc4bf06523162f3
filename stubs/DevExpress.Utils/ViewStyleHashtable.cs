// Stands in for the DevExpress control library (no registry serves it): the view styles of a control by
// name. Builds in the HMI group with ViewStyle (see Stubs.csproj).
using System.Collections;
namespace DevExpress.Utils
{
    public class ViewStyleHashtable : Hashtable
    {
        // Adds a new style of the given name and parent, or returns the one that already stands under the name.
        public virtual ViewStyle Add(string styleName, string parentStyleName)
        {
            ViewStyle style = this[styleName] as ViewStyle;
            if (style != null) return style;
            style = CreateStyle(styleName, parentStyleName);
            base.Add(styleName, style);
            return style;
        }

        protected virtual ViewStyle CreateStyle(string styleName, string parentStyleName)
        {
            return new ViewStyle(styleName, parentStyleName);
        }
    }
}
