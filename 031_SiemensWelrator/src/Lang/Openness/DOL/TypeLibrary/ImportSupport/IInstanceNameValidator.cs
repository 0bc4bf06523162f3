namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The instance name validator, as its users call it.
    /// </summary>
    public interface IInstanceNameValidator
    {
    }
}
