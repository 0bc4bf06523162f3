using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface
{
    // interface to convert id based reference to operand
    // (any reference kind, for example, VarDesyn, MemPhys).
    internal interface IIdBasedToNameBasedReferenceConverter
    {
        #region Methods

        /// <summary>Convert a reference to CallPart value<see cref="ICallPartData.CalleeReferenceData" /> and 
        /// <see cref="ICallPartData.InstanceReferenceData" />.</summary>
        /// <param name="reference">reference to convert.</param>
        /// <returns>operand formatted with textLad.</returns>
        string Convert(IReferenceData reference);

        #endregion Methods
    }
}
