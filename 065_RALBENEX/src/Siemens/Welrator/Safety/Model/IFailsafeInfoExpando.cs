namespace Siemens.Welrator.Safety.Model
{
    /// <summary>
    /// The expando attribute set of the failsafe information object: named links to the blocks of the F-program frame.
    /// </summary>
    public interface IFailsafeInfoExpando : Siemens.Automation.ObjectFrame.IGenericAttributeSet
    {
    }
}
