namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The make entity id, as its users build and read it.
    /// </summary>
    public class MakeEntityId
    {
    }
}
