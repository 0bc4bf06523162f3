namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    /// <summary>
    /// The type of a supervision, as Openness writes and reads it by name.
    /// </summary>
    public enum SupervisionType
    {
        Standard,
    }
}
