/*
 * Derives an identifier for a safety data instance block by running CRC32 over the block's name,
 * and builds debug and name outputs from the same lookup. Subclasses locate the data member. When
 * none is found, all three methods return fallback values instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
  internal abstract class BaseOpcUaDataIdbIdentifierDetermination : IIdentifierDetermination
  {
    public virtual uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
    {
      IFDataMember fDataMember;
      if (!this.GetSafetyDataIdbDataMember(context, out fDataMember))
        return (uint) new Random(33).Next();
      List<byte> byteList = new List<byte>();
      // parameterType is not used, so every parameter of one block gets the same identifier; each
      // char contributes two bytes.
      byteList.AddRange(((IEnumerable<char>) fDataMember.Block.Name.ToCharArray()).SelectMany<char, byte>((Func<char, IEnumerable<byte>>) (t => (IEnumerable<byte>) BitConverter.GetBytes(t))));
      return Crc32.Calc(byteList.ToArray());
    }

    public virtual string[] GetDebugInfoFor(
      ParameterType parameterType,
      IIdentifierContext context)
    {
      IFDataMember fDataMember;
      return this.GetSafetyDataIdbDataMember(context, out fDataMember) ? new string[1]
      {
        fDataMember.Block.Name
      } : new string[1]
      {
        "No data member found"
      };
    }

    public virtual string GetIdentifierName(
      ParameterType parameterType,
      IIdentifierContext context)
    {
      IFDataMember fDataMember;
      // A null block name becomes an empty string here, while GetDebugInfoFor passes it through
      // unchanged.
      return this.GetSafetyDataIdbDataMember(context, out fDataMember) ? fDataMember.Block.Name ?? "" : "No data member found";
    }

    protected abstract bool GetSafetyDataIdbDataMember(
      IIdentifierContext context,
      out IFDataMember fDataMember);
  }
}
