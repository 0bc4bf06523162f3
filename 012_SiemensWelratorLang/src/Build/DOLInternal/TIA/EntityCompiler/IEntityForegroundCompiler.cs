namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// The entity foreground compiler, as its users call it.
    /// </summary>
    public interface IEntityForegroundCompiler
    {
        /// <summary>Compiles the block in the foreground; whether it succeeded.</summary>
        bool Compile(Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject block, bool rebuildAll);
    }
}
