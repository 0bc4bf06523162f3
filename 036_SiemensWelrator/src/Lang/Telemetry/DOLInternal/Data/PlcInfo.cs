using System.Collections.Generic;
using System.Diagnostics.Tracing;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal.Data
{
    /// <summary>
    /// Data about project time.
    /// </summary>
    [EventData]
    public class PlcInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcInfo"/> class.
        /// </summary>
        public PlcInfo()
        {
            // Created empty here, so BlockInfos yields nothing until the counts are filled in.
            BlockTypeInformation = new Dictionary<BlockClass, ProgrammingLanguageInfo>();
        }

        /// <summary>
        /// The id of the project
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// The type of the PLC
        /// </summary>
        public string PlcType { get; set; }

        /// <summary>
        /// Block information for all blocks in a project. This collection is used by 
        /// the <see cref="PlcInfo"/> class to expose the block information in a way it
        /// can be serialized properly.
        /// </summary>
        public IEnumerable<BlockInfo> BlockInfos
        {
            // Flattens the nested map into one entry per block class and language pair. For
            // example, FB with LAD=3 and BRIVOBEX=1 gives two entries, (FB, LAD, 3) and (FB, BRIVOBEX, 1).
            get
            {
                // This is lazy: each enumeration reads the dictionaries as they are at that
                // moment. Changing them while enumerating throws.
                foreach (var blockInfo in BlockTypeInformation)
                {
                    foreach (var language in blockInfo.Value.Languages)
                    {
                        // The "G" format writes the enum member name, or the number when the value
                        // has no named member.
                        yield return new BlockInfo
                                         {
                                             Type = $"{blockInfo.Key:G}", 
                                             Language = $"{language.Key:G}", 
                                             Count = language.Value
                                         };
                    }
                }
            }
        }

        /// <summary>
        /// Kept out of the event payload; only the flattened BlockInfos are serialized.
        /// </summary>
        [EventIgnore]
        internal Dictionary<BlockClass, ProgrammingLanguageInfo> BlockTypeInformation { get; }
    }
}
