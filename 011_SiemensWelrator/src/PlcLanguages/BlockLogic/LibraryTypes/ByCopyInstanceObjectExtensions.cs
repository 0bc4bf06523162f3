using Siemens.Automation.CommonServices.Library;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// The preparation batch of a by-copy instance; the instances are the PLC languages' own
    /// <see cref="ByCopyInstance"/> logic objects, which make it.
    /// </summary>
    internal static class ByCopyInstanceObjectExtensions
    {
        public static IBatch<IByCopyInstanceObject> GetPreparationBatch(this IByCopyInstanceObject instanceObject)
        {
            return ((ByCopyInstance)instanceObject).GetPreparationBatch();
        }
    }
}
