namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements
{
    /// <summary>
    /// The online measurements manager of the PLC languages (implemented by OnlineMeasurementsManager).
    /// </summary>
    public interface IOnlineMeasurementsManager : Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.IDebugTraceMeasurementsManager
    {
        void Dispose();
    }
}
