/*
 * Holds the uid and name of a network label, filled through the exchange interface and read
 * through INetworkLabelData; each setter overwrites and returns true.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    internal class NetworkLabelTextLadBuilder : INetworkLabelTextLadBuilder
    {
        private int m_Uid;
        private string m_Name;

        int INetworkLabelData.Uid => m_Uid;
        string INetworkLabelData.Name => m_Name;

        bool IExchangeNetworkLabelTextLadBuilder.AddTextLadOperand(string textLadOperand)
        {
            // The operand text becomes the label's Name.
            m_Name = textLadOperand;
            return true;
        }

        bool IExchangeNetworkLabelTextLadBuilder.AddUid(int uid)
        {
            m_Uid = uid;
            return true;
        }
    }
}
