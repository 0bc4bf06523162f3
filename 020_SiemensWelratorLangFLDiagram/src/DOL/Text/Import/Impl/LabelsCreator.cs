/*
 * Writes a jump label into the network: it adds a label reference to the writer and stores on it
 * the RefId of a label ident created from the label's name, together with the given uId.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using TextLadParser = Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class LabelsCreator : ILabelsCreator
    {
        private readonly IExchangeNetCurrent m_NetworkWriter;

        public LabelsCreator(IExchangeNetCurrent networkWriter)
        {
            m_NetworkWriter = networkWriter;
        }

        public void CreateLabel(TextLadParser.DomainObjects.ILabel label, int uId, ICompileUnit compileUnit)
        {
            CreateNewLabel(label, uId, compileUnit);
        }

        private void CreateNewLabel(TextLadParser.DomainObjects.ILabel label, int uId, ICompileUnit compileUnit)
        {
            // The label reference is added before the ident is resolved, so it is already on the
            // writer if ident creation throws.
            IExchangeReferenceCurrent newPart = m_NetworkWriter.AddLabel();

            int identRefId = GetIdentRefId(label, uId, compileUnit);
            newPart.AddIdentRefId(identRefId);
            newPart.AddUId(uId);
        }

        private int GetIdentRefId(TextLadParser.DomainObjects.ILabel label, int uId, ICompileUnit compileUnit)
        {
            // An unnamed label is still added to the network, but with ident RefId 0 instead of a
            // created label ident.
            if (string.IsNullOrEmpty(label.Name))
            {
                return 0;
            }

            ILabel jumpLabelIdent = TextFldIdentProvider.Instance.GetTextFldIdentFactory(compileUnit).CreateLabel(label.Name, uId);
            return jumpLabelIdent.RefId;
        }
    }
}
