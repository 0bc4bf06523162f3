namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The properties of a supervision that a change notification reports as changed.
    /// </summary>
    public enum SupervisionProperties
    {
    }
}
