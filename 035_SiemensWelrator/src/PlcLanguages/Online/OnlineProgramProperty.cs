namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// Attribute ids of the controller's PLC program object that the download writes: the program image flag, cleared
    /// before the transformation and set once every step succeeded (3635, as the later download transformator writes
    /// it).
    /// </summary>
    public enum OnlineProgramProperty : uint
    {
        PIAutoSpApplied = 3635u,
    }
}
