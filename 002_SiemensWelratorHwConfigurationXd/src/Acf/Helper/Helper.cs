using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Helper
{
    /// <summary>Helpers the ACFs share.</summary>
    internal static class Helper
    {
        /// <summary>
        /// Creates a hardware object of the named type in the container at the position, through the facade of the
        /// parent; null where the type is unknown or the object can't be created there.
        /// </summary>
        internal static IConfigObject CreateHardwareObject(string name, IConfigBase parent, IConfigBase container, int positionNumber, string cotName)
        {
            IHwcnBasicsFacade hwcnBasicsFacade = parent.ConfigObject.HwcnBasicsFacade;
            IConfigObjectTypeInfo typeInfo = hwcnBasicsFacade.GetCompatibleConfigObjectType(cotName);
            if (typeInfo == null)
            {
                return null;
            }

            NameObjectCollection attributes = new NameObjectCollection();
            attributes["Name"] = name;
            attributes["Container"] = container;
            attributes["PositionNumber"] = positionNumber;

            if (hwcnBasicsFacade.CanCreateObject(typeInfo, container, "Project", attributes, hwcnBasicsFacade.FeedbackService.DefaultContext))
            {
                return hwcnBasicsFacade.CreateObject(typeInfo, container, "Project", attributes, hwcnBasicsFacade.FeedbackService.DefaultContext);
            }

            return null;
        }
    }
}
