namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// The fldnet to check, as its users call it.
    /// </summary>
    public interface IFLDNetToCheck
    {
    }
}
