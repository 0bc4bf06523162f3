using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG
{
    /// <summary>
    /// factory method for concrete INetReaderForFLG objects
    /// </summary>
    /// <param name="errorFeedback"></param>
    /// <param name="dataTarget"></param>
    /// <returns></returns>
    public delegate INetReaderForFLG FactoryMethodForNetReaderType(IErrorFeedbackForFLG errorFeedback, IExchangeFLDContentForFLG dataTarget);

    /// <summary>
    /// factory method for concrete INetWriterForFLG objects
    /// </summary>
    /// <param name="errorFeedback"></param>
    /// <param name="readVersion"></param>
    /// <returns></returns>
    public delegate IExchangeFLDContentForFLG FactoryMethodForNetWriterType(IErrorFeedbackForFLG errorFeedback, System.Version readVersion);
}
