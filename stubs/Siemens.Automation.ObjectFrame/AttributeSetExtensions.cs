// Stands in for the host framework's object frame: an attribute set's ResetToDefaultValues (here an extension, so that
// the sets the PLC languages implement themselves need not repeat it).
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public static class AttributeSetExtensions
    {
        /// <summary>
        /// Gives every attribute of the set its default value again: the values the object holds for the set are emptied
        /// (the object frame serves each set as a generic one too; a set that is none is left as it is).
        /// </summary>
        public static void ResetToDefaultValues(this IAttributeSet attributeSet)
        {
            if (!(attributeSet is IGenericAttributeSet values))
            {
                return;
            }
            foreach (string name in values.Names.ToList())
            {
                values.SetAttribute(name, null);
            }
        }
    }
}
