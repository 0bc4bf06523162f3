/*
 * Adapts an FLG net reader to INetReader. Read forwards to the wrapped reader and returns its
 * answer unchanged. The constructor rejects null, and the field is assigned nowhere else, so Read
 * never finds it null.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange;
using System;

#nullable disable
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.FromFLG
{
  internal class NetReaderFromFLG : INetReader
  {
    private INetReaderForFLG m_NetReaderForFLG;

    public NetReaderFromFLG(INetReaderForFLG netReaderForFLG)
    {
      if (netReaderForFLG == null)
        throw new ArgumentNullException(nameof (netReaderForFLG));
      this.m_NetReaderForFLG = netReaderForFLG;
    }

    public bool Read()
    {
      return this.m_NetReaderForFLG.Read();
    }
  }
}
