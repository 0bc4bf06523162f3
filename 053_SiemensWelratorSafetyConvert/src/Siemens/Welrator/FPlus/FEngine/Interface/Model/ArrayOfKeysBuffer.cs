using System.Collections.Generic;

namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    /// <summary>
    /// Key buffer of the F-engine model (older model).
    /// </summary>
    public class ArrayOfKeysBuffer : List<FKeyStructure>
    {
    }
}
