/*
 * Immutable holder that pairs a set of UDT interface members with a byte index and a
 * TypeClassPair. The transformer reads the pair's FromDataType and ToDataType from the identifier
 * context when an operator's type classes are relevant.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    public class ByteIndexedUdtMembers : IByteIndexedUdtMembers
    {
        public ByteIndexedUdtMembers(IEnumerable<IInterfaceMember> udtMembers, uint byteIndex, TypeClassPair typeClassPair)
        {
            this.UdtMembers = udtMembers;
            this.ByteIndex = byteIndex;
            this.TypeClassPair = typeClassPair;
            
        }

        public IEnumerable<IInterfaceMember> UdtMembers { get; }

        public uint ByteIndex { get; }

        public TypeClassPair TypeClassPair { get; }
    }
}
