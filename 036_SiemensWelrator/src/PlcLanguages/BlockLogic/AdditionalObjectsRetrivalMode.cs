namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Tells the retrieval of additional objects which operation asked for them.
    /// </summary>
    public enum AdditionalObjectsRetrivalMode
    {
        CreateOrRelease,
        PLCUpdate,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        DuringReleaseForLibraryType = 2,
        ForRelease = 3,
        IdentAdditionalDependency = 4,
        Normal = 5,
        OnlyExisting = 6,
        Update = 7,
    }
}
