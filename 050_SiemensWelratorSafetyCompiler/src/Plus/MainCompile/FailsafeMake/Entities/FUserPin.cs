/*
 * Models a pin that always has a data type and may also carry an ident wrapper and a
 * cross-reference location. The ident wrapper alone decides HasPlainLocation, and both location
 * getters throw when it is absent. Equality and hashing mix in the location parts only when they
 * are present.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Compiler;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    class FUserPin : IFUserPin
    {
        readonly IIdentWrapper m_PlainIdentWrapper;
        readonly CrossRefLocation m_PlainXrefLoccation;

        public FUserPin(TypeClass plainDataType)
        {
            PlainDataType = plainDataType;
        }

        /// <summary>
        /// Only the ident wrapper is checked for null; the location is stored as given.
        /// </summary>
        public FUserPin(TypeClass operandType, IIdentWrapper plainIdentWrapper, CrossRefLocation plainXrefLocation)
            : this(operandType)
        {
            if (plainIdentWrapper == null) throw new ArgumentNullException("plainIdentWrapper");

            m_PlainIdentWrapper = plainIdentWrapper;
            m_PlainXrefLoccation = plainXrefLocation;
        }

        public TypeClass PlainDataType { private set; get; }

        public IIdentWrapper PlainIdentWrapper
        {
            get
            {
                if (!HasPlainLocation)
                {
                    throw new InvalidOperationException("This pin has no plain ident. Please ask HasPlainLocation before accessing!");
                }
                return m_PlainIdentWrapper;
            }
        }

        public CrossRefLocation PlainXrefLocation
        {
            get
            {
                if (!HasPlainLocation)
                {
                    throw new InvalidOperationException("This pin has no plain xref location. Please ask HasPlainLocation before accessing!");
                }
                return m_PlainXrefLoccation;
            }
        }

        /// <summary>
        /// True only for pins built by the three-argument constructor, because that is the only
        /// place the wrapper is set and it rejects null.
        /// </summary>
        public bool HasPlainLocation
        {
            get { return m_PlainIdentWrapper != null; }
        }

        public override int GetHashCode()
        {
            // With no location the hash is 10007 times the type hash plus 10169. The arithmetic
            // wraps on overflow in the default unchecked context.
            return (10007 * PlainDataType.GetHashCode()) + (10169 * (HasPlainLocation
                ? PlainIdentWrapper.GetHashCode() + 10159 * PlainXrefLocation.GetHashCode()
                : 1));
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            // Comparing hashes first rejects most unequal objects cheaply, before any cast or
            // field comparison.
            if (obj.GetHashCode() != GetHashCode()) return false;

            var otherUserPin = obj as FUserPin;
            if (otherUserPin == null) return false;
            
            // Presence is compared first so that the location getters below are only read when
            // both pins have them and cannot throw.
            if (otherUserPin.HasPlainLocation != HasPlainLocation) return false;
            if (!PlainDataType.Equals(otherUserPin.PlainDataType)) return false;

            if (HasPlainLocation)
            {
                if (!PlainIdentWrapper.Equals(otherUserPin.PlainIdentWrapper)) return false;
                if (!PlainXrefLocation.Equals(otherUserPin.PlainXrefLocation)) return false;
            }
            return true;
        }
    }
}
