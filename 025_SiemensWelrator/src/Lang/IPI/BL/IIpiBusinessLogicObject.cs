namespace Siemens.Welrator.Lang.IPI.BL
{
    /// <summary>
    /// The ipi business logic object, as its users call it: the business logic the IPI factories set
    /// on a core object.
    /// </summary>
    public interface IIpiBusinessLogicObject : Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject
    {
    }
}
