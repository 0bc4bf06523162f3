namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile common data, as its users call it.
    /// </summary>
    public interface ICompileCommonData
    {
        /// <summary>Values the compile steps hand each other by name.</summary>
        Siemens.Automation.Basics.NameObjectCollection Arguments { get; }

        /// <summary>The device the compile runs for (its message cell heads the compile's messages).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject Device { get; }

        /// <summary>The compile data of one compile type (e.g. "S7BLOCK"), or null when the compile has none of that type.</summary>
        ICompileData GetCompileData(string compileType);
    }
}
