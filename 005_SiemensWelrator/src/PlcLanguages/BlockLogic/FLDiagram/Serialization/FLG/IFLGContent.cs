using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG
{
    /// <summary>
    /// common interface for FLG net objects appearing in all FLD editors
    /// </summary>
    public interface IFLGContent
    {
        /// <summary>
        /// not to be used by clients
        /// </summary>
        /// <param name="errorFeedback"></param>
        /// <param name="netVisitor"></param>
        /// <returns>true = success</returns>        
        bool CopyTo(IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG netVisitor);

        /// <summary>
        /// generic way of writing any FLG net object to an IExchangeFLDContent adapter
        /// </summary>
        /// <param name="readFLDXmlVersion"></param>
        /// <param name="errorFeedback"></param>
        /// <returns></returns>        
        IExchangeFLDContentForFLG CopyTo(System.Version readFLDXmlVersion, out IErrorFeedbackForFLG errorFeedback);

        /// <summary>
        /// not to be used by clients
        /// </summary>
        /// <param name="destFLG"></param>
        /// <returns></returns>        
        bool CopyTo(IFLGContent destFLG);
    }
}
