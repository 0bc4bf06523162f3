using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Key array of the F-engine model (older model).
    /// </summary>
    public sealed class ArrayOfKeys : List<FKeyStructure>
    {
    }
}
