namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeModel
{
    /// <summary>
    /// The kinds of the make model's items, as make entities name them in their ids and make tasks choose the nodes
    /// they are responsible for.
    /// </summary>
    public static class TiaMakeItemKinds
    {
        public const string Undefined = "Undefined";
        public const string Document = "Document";
        public const string BlockInterface = "BlockInterface";
        public const string BlockBody = "BlockBody";
        public const string NamedValueType = "NamedValueType";
        public const string NamedValue = "NamedValue";
    }
}
