using System.IO;
using Siemens.Welrator.SystemDiagnosis.GraphDescription;

namespace Siemens.Welrator.SystemDiagnosis.Sdel.Interface.Graph
{
    /// <summary>What the system diagnosis engine offers the RSE: the diagnosis graph read from its stored description.</summary>
    public interface ISdelForRse
    {
        DnnGraph DeserializeGraphFromRdf(MemoryStream graphDescription);
    }
}
