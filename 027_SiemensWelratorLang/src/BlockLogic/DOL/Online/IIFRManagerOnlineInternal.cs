using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online
{
    /// <summary>
    /// Reads the compressed intermediate representation (IFR) of an online block: a compressed
    /// buffer of a dictionary type back to bytes, and an element of a sparse array back to text.
    /// </summary>
    public interface IIFRManagerOnlineInternal
    {
        byte[] UncompressByteArray(DictTypes dictType, byte[] compressedData);

        string RecreateSparseArrayIFR(Value sparseArray, DictTypes dictType, uint elementKey);
    }
}
