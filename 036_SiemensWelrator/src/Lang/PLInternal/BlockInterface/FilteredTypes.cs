/*
 * Groups supported types into four lists: FBs, UDTs, other types and named value types, all fixed
 * at construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    public struct FilteredTypes
    {
        public List<ISupportedType> FBs { get; }
        public List<ISupportedType> UDTs { get; }
        public List<ISupportedType> Types { get; }
        public List<ISupportedType> NamedValueTypes { get; }

        /// <summary>
        /// A null list throws ArgumentNullException naming it. Only default(FilteredTypes), which
        /// skips this constructor, leaves the lists null.
        /// </summary>
        public FilteredTypes(List<ISupportedType> fbs, List<ISupportedType> udts, List<ISupportedType> types, List<ISupportedType> namedValueTypes)
        {
            this.FBs = fbs ?? throw new ArgumentNullException(nameof(fbs));
            this.UDTs = udts ?? throw new ArgumentNullException(nameof(udts));
            this.Types = types ?? throw new ArgumentNullException(nameof(types));
            this.NamedValueTypes = namedValueTypes ?? throw new ArgumentNullException(nameof(namedValueTypes));
        }
    }
}
