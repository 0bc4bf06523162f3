namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// The spl type serializer factory, as its users call it.
    /// </summary>
    public interface ISplTypeSerializerFactory
    {
    }
}
