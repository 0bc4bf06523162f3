namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow
{
    /// <summary>
    /// The spl type serializer factory, as its users call it.
    /// </summary>
    public interface ISplTypeSerializerFactory
    {
        /// <summary>The serializer of the given kind (the type string serializer, as the ident XML reads and writes types).</summary>
        T GetSerializer<T>() where T : class;
    }
}
