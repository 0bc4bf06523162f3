using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.SemanticAwareNetReader;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.ElementProvider
{
    /// <summary>
    /// A net element with no object behind it (the open branch), known by its id alone.
    /// </summary>
    internal class BuiltIn : INetElement
    {
        public BuiltIn(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
