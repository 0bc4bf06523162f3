namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    /// <summary>
    /// The create from documents validator provider, as its users call it.
    /// </summary>
    public interface ICreateFromDocumentsValidatorProvider
    {
    }
}
