/*
 * Renders names as plain display strings, without the quoting and dot prefixes used by
 * TextLadOperandNameProvider; Create uses it when TiaNames is chosen.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName
{
    internal class TiaOperandNameProvider : OperandNameProviderBase
    {
        public TiaOperandNameProvider()
        {
        }

        public override string GetTextLadNameForCREF(IBlockInterfaceInfo blockInterfaceInfo, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName)
        {
            if (blockInterfaceInfo == null)
            {
                throw new System.ArgumentNullException("blockInterfaceInfo");
            }
            string blockName = GetTextLadNameForIdent(blockInterfaceInfo);

            // hasInstanceReference is not consulted here. When there is an instance hint, only the
            // instance's name is returned, and it is not combined with the block name.
            if (instanceIdent != null || !string.IsNullOrEmpty(instanceDisplayName))
            {
                return GetTextLadNameForParameter(instanceIdent, instanceDisplayName);
            }

            return blockName;
        }

        protected override string GetTextLadNameForIdent(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }
            string blockName = ident.Display();

            // An empty or whitespace display string falls back to AbsDispString when the ident is
            // an IOperand; otherwise the blank string is returned.
            if(string.IsNullOrWhiteSpace(blockName))
            {
                var operandIdent = ident as IOperand;
                if(operandIdent != null)
                {
                    blockName = operandIdent.AbsDispString;
                }
            }
            return blockName;
        }

        protected override string GetTextLadNameForInvalidIdent(string displayName)
        {
            // Invalid display names are used without quotes, and null becomes the empty string.
            return displayName ?? string.Empty;
        }
    }
}
