namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    /// <summary>
    /// The error feedback for flg of the PLC languages (implemented by ErrorFeedbackForFLG).
    /// </summary>
    public interface IErrorFeedbackForFLG
    {
    }
}
