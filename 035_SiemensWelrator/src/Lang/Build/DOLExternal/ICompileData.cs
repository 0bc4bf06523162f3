namespace Siemens.Welrator.Lang.Build.DOLExternal
{
    /// <summary>
    /// The compile data, as its users call it.
    /// </summary>
    public interface ICompileData
    {
        /// <summary>The object the compile was started on (a device, a controller ...).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CompileBase { get; }

        /// <summary>The objects the user selected to compile.</summary>
        System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> SelectedObjectsToCompile { get; }

        /// <summary>The kind of compile asked for (e.g. software only, or all), as the command names it.</summary>
        string CompileType { get; }

        /// <summary>The objects the compile takes: the selected ones and those reached through them (the safety compile takes its blocks out of the standard one).</summary>
        System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject> ObjectsToCompile { get; }
    }
}
