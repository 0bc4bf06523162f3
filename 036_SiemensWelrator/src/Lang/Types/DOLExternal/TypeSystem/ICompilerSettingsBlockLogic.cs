namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// The compiler settings block logic, as its users call it.
    /// </summary>
    public interface ICompilerSettingsBlockLogic
    {
    }
}
