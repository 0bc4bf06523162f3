namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// The spl sw unit reference target, as its users call it: a reference of a unit to its target object, with the
    /// target's name and type (the simple unit's reference target, which its users hand on as such).
    /// </summary>
    public interface ISplSwUnitReferenceTarget : Siemens.Welrator.Lang.ProgUnit.DOLInternal.ISplSimpleSwUnitReferenceTarget
    {
    }
}
