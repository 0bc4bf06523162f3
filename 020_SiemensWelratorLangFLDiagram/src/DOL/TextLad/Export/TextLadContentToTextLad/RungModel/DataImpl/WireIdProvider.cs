/*
 * Issues wire ids in increasing order from 1: the first call returns 1, the second 2, and each
 * instance counts independently.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.RungModel.DataImpl
{
    internal class WireIdProvider : IWireIdProvider
    {
        private int m_WireId = 1;

        int IWireIdProvider.GetNextId()
        {
            var id = m_WireId;
            m_WireId++;

            return id;
        }
    }
}
