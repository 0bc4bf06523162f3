using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.InputModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.ORefToOperandString.Convert.Interface
{
    // interface to input parameters required to convert Le ref to operand string.
    internal interface IPartConverterInputCreator
    {
        #region Methods
        /// <summary>
        /// Each Create method returns false when the source holds invalid parameters.
        /// </summary>
        bool CreateReferenceData(IReferenceData source);

        /// <summary>
        /// input creation for a part
        /// </summary>
        /// <param name="source"> type instance, which has the parameters</param>
        /// <returns>true, if the parameters are valid, otherwise return false</returns>
        bool CreatePart(IPartData source);

        /// <summary>
        /// input creation for an instruction part
        /// </summary>
        /// <param name="source"> type instance, which has the parameters</param>
        /// <returns>true, if the parameters are valid, otherwise return false</returns>
        bool CreateInstructionPart(IInstructionCallPartData source);

        /// <summary>
        /// input creation for a call part reference
        /// </summary>
        /// <param name="source"> type instance, which has the parameters</param>
        /// <returns>true, if the parameters are valid, otherwise return false</returns>
        bool CreateCallPartReference(ICallPartData source);

        /// <summary>
        /// input creation for a network label
        /// </summary>
        /// <param name="source"> type instance, which has the parameters</param>
        /// <returns>true, if the parameters are valid, otherwise return false</returns>
        bool CreateNetworkLabel(IReferenceData source);

        /// <summary>
        /// Builds wire input from the source; returns false when it is invalid.
        /// </summary>
        bool CreateWire(IWireData source);

        /// <summary>
        /// Records the language of the network being converted.
        /// </summary>
        bool SetLanguage(ProgrammingLanguage language);
        #endregion Methods
    }
}
