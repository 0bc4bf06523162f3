using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal
{
    /// <summary>
    /// Gives the network importer of a text FBD/LAD language for a block.
    /// </summary>
    public interface ITextFldNetworkSupportDlc
    {
        ITextFldNetworkImporter GetTextFldNetworkImporter(IIECPLObject iecplObject, string language);
    }
}
