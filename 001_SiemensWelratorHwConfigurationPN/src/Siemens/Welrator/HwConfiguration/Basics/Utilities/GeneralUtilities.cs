using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Helpers of the hardware configuration that are neither attributes nor navigation.</summary>
    public static class GeneralUtilities
    {
        /// <summary>The working context the core object lives in; null when it has none.</summary>
        public static IWorkingContext GetWorkingContext(this ICoreObject coreObject)
        {
            return coreObject?.Context?.WorkingContext;
        }

        /// <summary>The working context the object lives in.</summary>
        public static IWorkingContext GetWorkingContext(this IConfigBase configObject)
        {
            return configObject.HwcnBasicsFacade.WorkingContext;
        }

        /// <summary>
        /// A navigator to the object in the named view (e.g. "LogicalNet", "Topological"), opened at the section;
        /// null when there is no object.
        /// </summary>
        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject, string view, string section, string detail, string locationText = null)
        {
            if (configObject == null)
            {
                return null;
            }
            return configObject.HwcnBasicsFacade.CreateLocationNavigator(configObject.CoreObject, section, view);
        }

        public static ILocationNavigator GetLocationNavigator(this IConfigBase configObject, string view, string section)
        {
            return GetLocationNavigator(configObject, view, section, string.Empty);
        }

        /// <summary>The text without the characters XML does not allow.</summary>
        public static string RemoveInvalidXmlChars(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                if (XmlConvert.IsXmlChar(text[i]))
                {
                    builder.Append(text[i]);
                }
                else if (i + 1 < text.Length && XmlConvert.IsXmlSurrogatePair(text[i + 1], text[i]))
                {
                    builder.Append(text[i]).Append(text[i + 1]);
                    i++;
                }
            }
            return builder.ToString();
        }

        /// <summary>Whether two common object ids hold the same bytes (two missing ids are equal).</summary>
        public static bool CoidCompare(byte[] first, byte[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            return first.SequenceEqual(second);
        }

        /// <summary>The object's type in the version this project works with.</summary>
        public static IConfigObjectTypeInfo GetCompatibleConfigObjectTypeInfo(IConfigBase configObject)
        {
            return configObject?.HwcnBasicsFacade.GetCompatibleConfigObjectType(configObject.ConfigObjectType.Name);
        }

        /// <summary>
        /// The slot shown for the position of an item in its rack: the rack's "PositionNumberMapping" reads
        /// "position;slot|position;slot|..."; a position it does not map is shown as it is.
        /// </summary>
        public static string GetMappedPositionNumber(IConfigBase item, int positionNumber)
        {
            string position = positionNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
            IConfigObject rack = NavigationUtilities.GetContainer(item);
            string mapping = rack?.AttributeAccess.GetAnyAttribute("PositionNumberMapping", new AttributeAccessCode(), string.Empty);
            if (string.IsNullOrEmpty(mapping))
            {
                return position;
            }
            string[] entry = mapping.Split('|').Select(e => e.Split(';')).FirstOrDefault(parts => parts.Length > 1 && parts[0] == position);
            return entry == null ? position : entry[1];
        }
        /// <summary>The configuration object of the object with the id in the context; null when the context holds none.</summary>
        public static IConfigObject GetConfigObjectForCoreId(ObjectId coreId, IHwcnBasicsFacade facade, ICoreContext context)
        {
            ICoreObject coreObject = context?.LookupInstance(coreId);
            return coreObject == null ? null : facade.GetConfigObject(coreObject);
        }
    }
}
