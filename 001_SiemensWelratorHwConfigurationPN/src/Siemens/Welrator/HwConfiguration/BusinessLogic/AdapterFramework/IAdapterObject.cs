namespace Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework
{
    using System.Collections.Generic;

    /// <summary>
    /// An object of the adapter model of a device (device, module, submodule, port): its elements,
    /// its kind, its adapter attributes and the data records it carries per record list.
    /// </summary>
    public interface IAdapterObject
    {
        IEnumerable<IAdapterObject> Elements { get; }

        bool IsModuleLean { get; }

        bool IsSubmodule { get; }

        bool IsIOSubmodule { get; }

        bool IsNetworkParameters { get; }

        string GetAdapterAttributeString(string attributeName);

        /// <summary>The data records of the named record list, by record index.</summary>
        IEnumerable<KeyValuePair<uint, byte[]>> GetDataRecords(string recordListName);
    }
}
