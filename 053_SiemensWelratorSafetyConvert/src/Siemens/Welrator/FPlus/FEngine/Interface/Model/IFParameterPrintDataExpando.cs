namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// The older version's generic (expando) attribute set of a callee parameter's print data (the convert reads its
    /// InstructionName and UsedInRuntimegroup4Print by name).
    /// </summary>
    public interface IFParameterPrintDataExpando : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
