/*
 * A list of artifacts that is itself an artifact and offers bulk add.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing.VisualArtifacts
{
    internal partial interface IPrintContainer : IList<IPrintArtifact>, IPrintArtifact
    {
        void Add(IEnumerable<IPrintArtifact> artifacts);
    }
}
