/*
 * Two Guid wrappers: one identifies a library element's type and the other one specific version of
 * it. Being separate struct types, neither converts into the other, so one cannot be passed where
 * the other is expected; both convert implicitly to Guid. Guid.Empty, which is also the default
 * value, marks an id as invalid. Equality compares the wrapped Guid and also accepts a boxed Guid.
 * Only the version id offers Parse and TryParse.
 */
#region Using Directives

using System;
using System.Diagnostics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    [PublicUse]
    [DebuggerDisplay("TypeId={Guid}")]
    public struct PlcLibElementTypeId : IEquatable<PlcLibElementTypeId>
    {
        public Guid Guid { get; }
        public bool IsValid { get { return !Guid.Equals(Guid.Empty); } }
        /// <summary>
        /// Equal to default(PlcLibElementTypeId), since both wrap Guid.Empty.
        /// </summary>
        public static PlcLibElementTypeId Empty { get { return new PlcLibElementTypeId(Guid.Empty); } }

        #region Ctor

        [DebuggerStepThrough]
        public PlcLibElementTypeId(Guid typeId)
        {
            Guid = typeId;
        }

        [DebuggerStepThrough]
        public PlcLibElementTypeId(string typeId)
        {
            // Guid's string constructor throws for null or malformed text.
            Guid = new Guid(typeId);
        }

        #endregion

        #region IEquatable<PlcLibElementTypeId> Members

        public bool Equals(PlcLibElementTypeId other)
        {
            return Guid.Equals(other.Guid);
        }

        public static bool operator ==(PlcLibElementTypeId x, PlcLibElementTypeId y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(PlcLibElementTypeId x, PlcLibElementTypeId y)
        {
            return !(x == y);
        }

        /// <summary>
        /// A boxed id or a boxed Guid with the same value counts as equal; null and any other type
        /// do not.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            if(obj is PlcLibElementTypeId && Equals((PlcLibElementTypeId)obj))
            {
                return true;
            }

            if(obj is Guid && Guid == (Guid)obj)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        #endregion

        /// <summary>
        /// One-way conversion: a Guid must be wrapped explicitly through the constructor.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator Guid(PlcLibElementTypeId typeId)
        {
            return typeId.Guid;
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // Prints the Guid in its default hyphenated form with no type prefix, so the two id
            // kinds print alike.
            return Guid.ToString();
        }
    }

    [PublicUse]
    [DebuggerDisplay("VersionId={Guid}")]
    public struct PlcLibElementVersionId : IEquatable<PlcLibElementVersionId>
    {
        public Guid Guid { get; }
        public bool IsValid { get { return Guid != Guid.Empty; } }
        /// <summary>
        /// Equal to default(PlcLibElementVersionId).
        /// </summary>
        public static PlcLibElementVersionId Empty { get { return new PlcLibElementVersionId(Guid.Empty); } }

        #region Ctor

        [DebuggerStepThrough]
        public PlcLibElementVersionId(Guid versionId)
        {
            Guid = versionId;
        }

        [DebuggerStepThrough]
        public PlcLibElementVersionId(string versionId)
        {
            // Throws for null or malformed text, as Guid's string constructor does.
            Guid = new Guid(versionId);
        }

        #endregion

        #region IEquatable<PlcLibElementVersionId> Members

        public bool Equals(PlcLibElementVersionId other)
        {
            return Guid.Equals(other.Guid);
        }

        public static bool operator ==(PlcLibElementVersionId x, PlcLibElementVersionId y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(PlcLibElementVersionId x, PlcLibElementVersionId y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Same rules as PlcLibElementTypeId.Equals: an equal id or a boxed Guid of the same value.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            if(obj is PlcLibElementVersionId && Equals((PlcLibElementVersionId)obj))
            {
                return true;
            }

            if(obj is Guid && Guid == (Guid)obj)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Guid.GetHashCode();
        }

        #endregion

        [DebuggerStepThrough]
        public static implicit operator Guid(PlcLibElementVersionId versionId)
        {
            return versionId.Guid;
        }

        /// <summary>
        /// On failure, including null input, the result is Empty, which reads as invalid.
        /// </summary>
        [DebuggerStepThrough]
        public static bool TryParse(string input, out PlcLibElementVersionId versionId)
        {
            Guid guid;
            if(Guid.TryParse(input, out guid))
            {
                versionId = new PlcLibElementVersionId(guid);
                return true;
            }
            versionId = Empty;
            return false;
        }

        [DebuggerStepThrough]
        public static PlcLibElementVersionId Parse(string input)
        {
            // Guid.Parse throws for null or malformed text, unlike TryParse, which reports
            // failure.
            return new PlcLibElementVersionId(Guid.Parse(input));
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            return Guid.ToString();
        }
    }
}
