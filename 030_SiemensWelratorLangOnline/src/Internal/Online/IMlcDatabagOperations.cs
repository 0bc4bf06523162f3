/*
 * Declares operations that connect to the extension data bag of a core object (data type, data
 * block, compile unit or block), with a flag that asks for a new bag, and that read, write or
 * remove string values in a bag by id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.Lang.Online.Internal.Online
{
    /// <summary>
    /// The mlc databag operations, as its users call it.
    /// </summary>
    public interface IMlcDatabagOperations
    {
        IExtensionDataBag ConnectUDTDatabag(ICoreObject coreObj, bool createNew);

        IExtensionDataBag ConnectDataBlockDatabag(ICoreObject coreObj, bool createNew);

        string ReadFromMlcDataBag(IExtensionDataBag dataBag, string id);

        bool RemoveFromMlcDataBag(IExtensionDataBag dataBag, string id);

        bool WriteToMlcDataBag(IExtensionDataBag dataBag, string id, string value);

        IExtensionDataBag ConnectCompileUnitDatabag(ICoreObject coreObj, bool createNew);

        IExtensionDataBag ConnectBlockDatabag(ICoreObject coreObj, bool createNew);
    }
}
