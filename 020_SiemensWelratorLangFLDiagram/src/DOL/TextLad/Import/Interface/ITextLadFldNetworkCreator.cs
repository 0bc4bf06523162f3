namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System.Xml;

    /// <summary>
    /// Builds an FLD network from a compile unit and its parsed ladder network.
    /// </summary>
    internal interface ITextLadFldNetworkCreator
    {
        /// <summary>
        /// Creates a new FLD network with the given compile unit.
        /// </summary>
        /// <param name="resXmlNodelist">Symbolic resource node list for later replacement of symbols while json generation</param>
        /// <param name="errorFeedback">Error feedback of the network creation</param>
        /// <returns>New empty IFLDNet</returns>
        IFLDNet CreateFLDNetwork(ICompileUnit compileUnit, ITextLadNetwork ladNetwork, XmlNodeList resXmlNodelist, out IErrorFeedback errorFeedback);
    }
}
