namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal
{
    /// <summary>
    /// The sequence element to check, as its users call it.
    /// </summary>
    public interface ISequenceElementToCheck
    {
    }
}
