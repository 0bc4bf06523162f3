/*
 * Provides ready-made attribute filters for block change detectors. Each key is an attribute set's
 * full type name, and each value lists the attribute names to watch in that set.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection.Detection
{
    /// <summary>
    /// Predefined attribute monitoring options because they are repeatedly used.
    /// </summary>
    internal static class DetectorConfig
    {
        /// <summary>
        /// Returns a new empty dictionary on each access. A detector given it records only
        /// creations and deletions, and callers that modify it affect no one else.
        /// </summary>
        public static IDictionary<string, IList<string>> CreatedDeleted
        {
            get
            {
                return new Dictionary<string, IList<string>>();
            }
        }

        /// <summary>
        /// Unlike `CreatedDeleted`, this returns the same instance on every access.
        /// </summary>
        public static IDictionary<string, IList<string>> MakeLevel { get; } = new Dictionary<string, IList<string>>
        {
            {typeof(IMakeData).FullName, new List<string>() { nameof(IMakeData.Level) }}
        };

        public static IDictionary<string, IList<string>> Interface { get; } = new Dictionary<string, IList<string>>
        {
            {typeof(ITimestampData).FullName, new List<string>()
                {
                    nameof(ITimestampData.OffsetRelevantModified),
                    nameof(ITimestampData.InterfaceModified),
                    nameof(ITimestampData.ParameterModified),
                    nameof(ITimestampData.StructureModified),
                }
            }
        };

        /// <summary>
        /// Static initializers run in textual order, so `Interface` and `MakeLevel` already exist
        /// here. The two keys differ, so `ToDictionary` does not throw. The value lists are the
        /// same objects held by those two dictionaries.
        /// </summary>
        public static IDictionary<string, IList<string>> MakeLevelAndInterface { get; } = Interface.Concat(MakeLevel)
            .ToDictionary(x => x.Key, x => x.Value);
    }
}
