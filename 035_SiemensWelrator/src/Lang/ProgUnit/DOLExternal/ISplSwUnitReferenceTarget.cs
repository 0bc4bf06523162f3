namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// The spl sw unit reference target, as its users call it.
    /// </summary>
    public interface ISplSwUnitReferenceTarget
    {
    }
}
