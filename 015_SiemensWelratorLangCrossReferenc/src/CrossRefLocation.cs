/*
 * Value type describing one cross-reference location: access kind, line number, name, network,
 * operation, unique id and a hidden flag. Equality and hashing both use all seven values, so
 * locations can serve as dictionary keys or set members.
 */
using System;

namespace Siemens.Welrator.Lang.CrossReference.DOLExternal {
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse]
    public struct CrossRefLocation : IEquatable<CrossRefLocation> {

        /// <summary>
        /// Chaining to this() zeroes every field before the properties are assigned. Name passes
        /// through its length check here too.
        /// </summary>
        public CrossRefLocation(CrossRefAccessKind paramAccessKind, int paramLineNo, string paramName,
            int paramNetId, int paramOperationId, int paramUid, bool paramXRefHidden = false) : this() {

            AccessKind = paramAccessKind;
            LineNo = paramLineNo;
            Name = paramName;
            NetId = paramNetId;
            OperationId = paramOperationId;
            UId = paramUid;
            Hidden = paramXRefHidden;
        }

        public bool Equals(CrossRefLocation obj) {
            // Name is compared ordinally, so "Motor" and "motor" are different locations. A null
            // name does not equal an empty one.
            bool resultCompare = AccessKind == obj.AccessKind
                && LineNo == obj.LineNo
                && String.Equals(Name, obj.Name, System.StringComparison.Ordinal)
                && NetId == obj.NetId
                && OperationId == obj.OperationId
                && UId == obj.UId
                && Hidden == obj.Hidden;

            return resultCompare;
        }

        public override int GetHashCode() {
            int hash = 17;

            hash = hash * 23 + AccessKind.GetHashCode();
            hash = hash * 23 + LineNo.GetHashCode();
            // Null and empty names both add 0. Equal names still always give equal hashes.
            hash = hash * 23 + ((String.IsNullOrEmpty(m_Name)) ? 0 : m_Name.GetHashCode());
            hash = hash * 23 + NetId.GetHashCode();
            hash = hash * 23 + OperationId.GetHashCode();
            hash = hash * 23 + UId.GetHashCode();
            hash = hash * 23 + Hidden.GetHashCode();

            return hash;
        }

        public CrossRefAccessKind AccessKind { get; set; }
        public int LineNo { get; set; }
        public string Name {
            get {
                return m_Name;
            }
            set {
                // Null is accepted. A length of 16384 passes, while 16385 throws and keeps the
                // previous name.
                if (value != null && (value.Length > 16384)) {
                    throw new ArgumentOutOfRangeException("value", "Name length exceeds the allowed value of 16384.");
                }
                m_Name = value;

            }
        }
        public int NetId { get; set; }
        public int OperationId { get; set; }
        public int UId { get; set; }
        public bool Hidden { get; set; }

        string m_Name;
    }
}
