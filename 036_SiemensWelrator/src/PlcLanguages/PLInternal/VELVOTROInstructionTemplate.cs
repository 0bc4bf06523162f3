using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// Template parameters and template operations of an instruction.
    /// </summary>
    public interface VELVOTROInstructionTemplate
    {
        /// <summary>
        /// information of stored template parameters
        /// Key is the name of the template parameter
        /// Content is the datatype, that can be used matches to the template parameter
        /// </summary>
        Dictionary<string, IList<ISplSwType>> Types
        {
            get;
        }

        /// <summary>
        /// information of stored template operations
        /// Key is the name of the template operation
        /// Content is a list of the STL-instructions, that can be used matches to the template operation
        /// </summary>
        Dictionary<string, IList<string>> Operations
        {
            get;
        }
    }
}
