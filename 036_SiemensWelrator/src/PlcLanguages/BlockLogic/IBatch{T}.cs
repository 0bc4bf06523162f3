namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A batch of work on objects of type T (e.g. the instances a library type version updates).
    /// </summary>
    public interface IBatch<T>
    {
        /// <summary>Runs the batch; true when it did its work on every object.</summary>
        bool Execute(IBatchProgress progress, Siemens.Automation.CommonServices.Library.IBatchLogger logger);
    }
}
