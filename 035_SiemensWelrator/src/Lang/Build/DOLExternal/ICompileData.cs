namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile data, as its users call it.
    /// </summary>
    public interface ICompileData
    {
        /// <summary>The object the compile was started on (a device, a controller ...).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CompileBase { get; }
    }
}
