using Siemens.Welrator.PlcLanguages.FLGraphicEditor;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12
{
    /// <summary>
    /// Reference in the V12 exchange format.
    /// </summary>
    internal interface IExchangeReferenceV12
    {
        bool AddUId(int uId);
        /// <summary>
        /// Sets the ident reference. It must resolve.
        /// </summary>
        bool AddIdentRefId(int refId);
        bool AddDisplayName(string displayString);
        /// <summary>
        /// Sets the conversion applied to the referenced value.
        /// </summary>
        bool AddConversionType(ConversionType conversionType);
        /// <summary>
        /// The layer may later be corrected by the RepairLayer step.
        /// </summary>
        bool AddLayer(ElementLayer layer);
    }
}
