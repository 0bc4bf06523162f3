/*
 * Groups UDT interface members under one byte index together with their type and class pair.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using System.Collections.Generic;
   using Siemens.Welrator.Safety.Interface.FOM;

   public interface IByteIndexedUdtMembers
   {
      uint ByteIndex { get; }

      TypeClassPair TypeClassPair { get; }

      IEnumerable<IInterfaceMember> UdtMembers { get; }
   }
}
