using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online
{
    /// <summary>
    /// The interface-representation (IFR) handling of an upload: unpacks the compressed IFR data of
    /// a dictionary type, and rebuilds the IFR text of one element of a sparse array value read from
    /// the device.
    /// </summary>
    internal interface IIFRManagerOnlineInternal
    {
        byte[] UncompressByteArray(DictTypes dictType, byte[] compressedData);

        string RecreateSparseArrayIFR(Siemens.Automation.OMSPlus.Managed.Value sparseArray, DictTypes dictType, uint elementKey);
    }
}
