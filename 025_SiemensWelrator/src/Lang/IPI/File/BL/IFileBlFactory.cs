namespace Siemens.Welrator.Lang.IPI.File.BL
{
    /// <summary>
    /// Creates the business logic object of an IPI file object; registered as a service of the
    /// working context.
    /// </summary>
    internal interface IFileBlFactory
    {
        Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
    }
}
