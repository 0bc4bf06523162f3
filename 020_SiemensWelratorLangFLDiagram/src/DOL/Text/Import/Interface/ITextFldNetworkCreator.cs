using Siemens.Welrator.Lang.DBE;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    /// <summary>
    /// Turns one parsed network into an FLD net; import errors are returned through errorFeedback,
    /// not thrown.
    /// </summary>
    internal interface ITextFldNetworkCreator
    {
        /// <summary>
        /// Creates the FLD network.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="fldNetwork">The FLD network.</param>
        /// <param name="multiLingualText">The multi lingual text.</param>
        /// <param name="errorFeedback">Collects FLD import error messages.</param>
        /// <returns>The create IFLDNet instance.</returns>
        IFLDNet CreateFLDNetwork(ICompileUnit compileUnit, ITextFldNetwork fldNetwork, DBE.MultiLingualTexts multiLingualText, out IErrorFeedback errorFeedback);
    }
}
