namespace Siemens.Welrator.HwConfiguration.PNFunctions.PnSecurityClass
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Object access the security-class conversion works through: attribute values, the kind of object, its logical elements, adding an attribute.</summary>
    public interface IPnSecurityClassSyncAttributeInitializerHelper
    {
        T GetAttributeValue<T>(ICoreObject objectToConvert, string attributeName);

        bool IsHeadModule(ICoreObject objectToConvert);

        bool IsInterfaceSubmodule(ICoreObject objectToConvert);

        ICoreObjectCollection GetLogicalElements(ICoreObject objectToConvert);

        void AddAttribute(ICoreObject objectToConvert, string attributeName);
    }
}
