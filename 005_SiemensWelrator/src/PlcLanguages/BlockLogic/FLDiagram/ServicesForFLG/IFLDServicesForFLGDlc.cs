namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG
{
    /// <summary>
    /// factory for IFLDServicesForFLG implementation
    /// </summary>
    public interface IFLDServicesForFLGDlc
    {
        /// <summary>
        /// factory method for the IFLDServicesForFLG
        /// </summary>
        /// <param name="compileUnit"></param>
        /// <returns>the new object</returns>
        IFLDServicesForFLG GetNewFLDServicesForFLG(ICompileUnit compileUnit);
    }
}
