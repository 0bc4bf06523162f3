namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile common data, as its users call it.
    /// </summary>
    public interface ICompileCommonData
    {
        /// <summary>Values the compile steps hand each other by name.</summary>
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; }
    }
}
