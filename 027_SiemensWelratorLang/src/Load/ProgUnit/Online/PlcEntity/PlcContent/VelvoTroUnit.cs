using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro unit, as its users build and read it.
    /// </summary>
    public class VelvoTroUnit : ICloneable
    {
        /// <summary>The unit's name (empty for the default unit).</summary>
        public string Name { get; set; }

        /// <summary>The unit's id on the PLC.</summary>
        public int OnlineId { get; set; }

        /// <summary>The unit's subtype (empty for the default unit).</summary>
        public string Subtype { get; set; }

        public string Author { get; set; }

        public string DefaultNamespace { get; set; }

        /// <summary>The unit's comment by culture name.</summary>
        public Dictionary<string, string> CommentData { get; set; }

        /// <summary>The unit's published-interface fingerprint.</summary>
        public IFingerprintInfoContainer Fingerprints { get; set; }

        /// <summary>The fingerprints of the unit's content.</summary>
        public IFingerprintInfoContainer UnitFingerprints { get; set; }

        public VelvoTroUnitReferenceContainer UnitReferences { get; set; }

        public VelvoTroUnitBlockInfo BlockInfo { get; set; }

        /// <summary>A copy of the unit that shares the values it holds.</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
