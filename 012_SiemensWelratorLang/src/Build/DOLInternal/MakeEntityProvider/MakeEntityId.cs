namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    /// <summary>
    /// The make entity id, as its users build and read it: the entity's name (a document's path, a block's name) and
    /// its kind (one of <see cref="MakeModel.TiaMakeItemKinds"/>).
    /// </summary>
    public class MakeEntityId
    {
        public string Id { get; set; }

        public string Kind { get; set; }
    }
}
