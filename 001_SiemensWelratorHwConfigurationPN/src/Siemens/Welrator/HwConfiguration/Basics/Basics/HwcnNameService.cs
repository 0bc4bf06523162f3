using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// The uniqueness of a name-like attribute (its name as <see cref="IAttributeProperties.Info"/> gives it) among the
    /// objects under the same parent: a value is unique where no sibling holds it; a unique value is made by
    /// appending "_1", "_2" ... to the value asked for.
    /// </summary>
    public sealed class HwcnNameService
    {
        /// <summary><see cref="NameServiceReturn.Succeeded"/> where no sibling of the object holds the value; else <see cref="NameServiceReturn.Unchanged"/>.</summary>
        public NameServiceResult IsUniqueValue(ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly)
        {
            return new NameServiceResult(TakenValues(coreObject, attributeInfo as string).Contains(value) ? NameServiceReturn.Unchanged : NameServiceReturn.Succeeded, value);
        }

        /// <summary>The value where it is unique, else the first of value_1, value_2 ... that is; always <see cref="NameServiceReturn.Succeeded"/>.</summary>
        public NameServiceResult GetUniqueValue(ICoreObject coreObject, object attributeInfo, string value, bool siblingsOnly)
        {
            HashSet<string> taken = TakenValues(coreObject, attributeInfo as string);
            string unique = value;
            for (int number = 1; taken.Contains(unique); number++)
            {
                unique = value + "_" + number;
            }
            return new NameServiceResult(NameServiceReturn.Succeeded, unique);
        }

        private static HashSet<string> TakenValues(ICoreObject coreObject, string attributeName)
        {
            ICoreObject parent = coreObject?.GetParent();
            if (parent == null || attributeName == null)
            {
                return new HashSet<string>();
            }
            IHwcnBasicsFacade facade = global::Siemens.Welrator.HwConfiguration.Basics.Utilities.CoreObjectExtensions.LoadHwcnBasicsFacadeDlc(coreObject);
            IConfigObject parentObject = facade?.GetConfigObject(parent);
            if (parentObject == null)
            {
                return new HashSet<string>();
            }
            return new HashSet<string>(global::Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElements(parentObject)
                .Where(sibling => sibling != null && !Equals(sibling.CoreObject, coreObject))
                .Select(sibling => sibling.AttributeAccess.GetAnyAttribute<string>(attributeName, new AttributeAccessCode(), null))
                .Where(taken => taken != null));
        }
    }
}
