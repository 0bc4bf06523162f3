/*
 * Computes a 32-bit identifier for a parameter by running CRC32 over two inputs: the parameter's
 * per-instance number and the name of the context object. The debug and readable-name forms are
 * built from the same two inputs. Subclasses supply the map from parameter to number, and the
 * context must hold an object of type T.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Interface.Common;

namespace Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature
{
  internal abstract class BaseOpcUaCoverIdentifierDetermination<T> : 
    IIdentifierDetermination
    where T : IBaseOpcUaCoverBlockInfoAccessor
  {
    public uint GetIdentifier(ParameterType parameterType, IIdentifierContext context)
    {
      List<byte> byteList = new List<byte>();
      // Indexing the map throws KeyNotFoundException when the parameter type has no entry; the
      // uint contributes 4 bytes.
      byteList.AddRange((IEnumerable<byte>) BitConverter.GetBytes(this.GetInstanceIdentifiers()[parameterType]));
      // Each char adds its two UTF-16 bytes, so a name "AB" appends 4 bytes after the number's 4.
      byteList.AddRange(((IEnumerable<char>) context.GetContextObject<T>().GetIdentifierName().ToCharArray()).SelectMany<char, byte>((Func<char, IEnumerable<byte>>) (t => (IEnumerable<byte>) BitConverter.GetBytes(t))));
      return Crc32.Calc(byteList.ToArray());
    }

    public string[] GetDebugInfoFor(ParameterType parameterType, IIdentifierContext context) => new string[2]
    {
      this.GetInstanceIdentifiers()[parameterType].ToString(CultureInfo.InvariantCulture),
      context.GetContextObject<T>().GetIdentifierName()
    };

    public string GetIdentifierName(ParameterType parameterType, IIdentifierContext context) => DebugInfoForPlainCodedConstants.GetIdentifierNameFor(this.GetInstanceIdentifiers()[parameterType]) + "_" + context.GetContextObject<T>().GetIdentifierName();

    protected abstract IDictionary<ParameterType, uint> GetInstanceIdentifiers();
  }
}
