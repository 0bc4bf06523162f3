/*
 * Derives the identifier for an OPC UA provider's safety data member from the name of the block
 * that holds that member. The member's full name is reported as debug info and as the identifier
 * name. All three methods have a fallback for when the member cannot be found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Server.FunctionalSignature
{
  internal class OpcUaProviderDataIdbMemberNameIdentifierDetermination : OpcUaProviderDataIdbIdentifierDetermination
  {
    public override uint GetIdentifier(
      ParameterType parameterType,
      IIdentifierContext context)
    {
      IFDataMember idbDataMember;
      if (!this.GetSafetyDataIdbDataMember(context, out idbDataMember))
        return (uint) new Random(33).Next();
      List<byte> bytes = new List<byte>();
      // Each character is expanded into its two UTF-16 bytes in machine byte order, e.g. a
      // two-character name gives four bytes for the CRC-32.
      bytes.AddRange(((IEnumerable<char>) idbDataMember.Block.Name.ToCharArray()).SelectMany<char, byte>(new Func<char, IEnumerable<byte>>(BitConverter.GetBytes)));
      return Siemens.Welrator.Safety.Interface.Common.Crc32.Calc(bytes.ToArray());
    }

    public override string[] GetDebugInfoFor(
      ParameterType parameterType,
      IIdentifierContext context)
    {
      IFDataMember idbDataMember;
      return this.GetSafetyDataIdbDataMember(context, out idbDataMember) ? new string[1]
      {
        idbDataMember.FullName
      } : new string[1]
      {
        "No data member found"
      };
    }

    public override string GetIdentifierName(
      ParameterType parameterType,
      IIdentifierContext context)
    {
      IFDataMember idbDataMember;
      return this.GetSafetyDataIdbDataMember(context, out idbDataMember) ? idbDataMember.FullName ?? "" : "No data member found";
    }
  }
}
