// Stands in for the Syncfusion control library (no registry serves it): finds tab styles by name.
// A tab style is a TabRendererBase of this assembly with a public TabStyleName field.
using System;
using System.Linq;
using System.Reflection;

namespace Syncfusion.Windows.Forms.Tools
{
    public static class ReflectionHelper
    {
        public static string GetTabNameFromType(Type tabStyle)
        {
            FieldInfo name = tabStyle?.GetField("TabStyleName", BindingFlags.Public | BindingFlags.Static);
            if (name == null || !typeof(TabRendererBase).IsAssignableFrom(tabStyle))
            {
                throw new ArgumentException("'" + tabStyle + "' is no tab style.", nameof(tabStyle));
            }
            return (string)name.GetValue(null);
        }

        public static Type GetTabTypeFromName(string tabStyleName)
        {
            Type type = typeof(TabRendererBase).Assembly.GetTypes()
                .Where(t => typeof(TabRendererBase).IsAssignableFrom(t) && !t.IsAbstract)
                .FirstOrDefault(t => (string)t.GetField("TabStyleName", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) == tabStyleName);
            if (type == null)
            {
                throw new ArgumentException("There is no tab style named '" + tabStyleName + "'.", nameof(tabStyleName));
            }
            return type;
        }
    }
}
