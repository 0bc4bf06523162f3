namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    /// <summary>
    /// A sub block of a module in the LDB system data.
    /// </summary>
    public class ModuleSubBlock
    {
    }
}
