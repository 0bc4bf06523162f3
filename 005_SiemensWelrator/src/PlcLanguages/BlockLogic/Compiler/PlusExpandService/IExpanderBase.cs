namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService
{
    /// <summary>
    /// The expander base of the PLC languages (implemented or extended by ICommonAccess, IGrantedPointerFromComponents, ILocalPointerToConsecutiveMembers).
    /// </summary>
    public interface IExpanderBase
    {
    }
}
