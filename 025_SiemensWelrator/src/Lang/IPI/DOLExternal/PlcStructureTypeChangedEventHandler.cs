namespace Siemens.Welrator.Lang.IPI.DOLExternal
{
    /// <summary>
    /// Told when the structure type of a controller changed.
    /// </summary>
    public delegate void PlcStructureTypeChangedEventHandler(object sender, PlcStructureTypeChangedEventArgs e);
}
