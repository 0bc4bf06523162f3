/*
 * Holds the naming rules shared by the operand name providers. Parameter names and
 * instruction-call names are built here, while each subclass decides how a valid ident, an invalid
 * display name and a block call are rendered.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName
{
    internal abstract class OperandNameProviderBase : ITextLadOperandNameProvider
    {
        public abstract string GetTextLadNameForCREF(IBlockInterfaceInfo blockInterfaceInfo, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName);


        protected abstract string GetTextLadNameForIdent(IIdent ident);

        protected abstract string GetTextLadNameForInvalidIdent(string displayName);

        /// <summary>
        /// Name used when there is neither an ident nor a display name; it is always the empty
        /// string.
        /// </summary>
        private string NameFromItemWithoutIdentAndWithoutDisplayString
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// An ident, when present, wins and the display name is ignored. Only a null ident falls
        /// back to the display name, and a null or empty display name yields the empty string.
        /// </summary>
        public string GetTextLadNameForParameter(IIdent ident, string displayName)
        {
            if (ident == null)
            {
                if (string.IsNullOrEmpty(displayName))
                {
                    return NameFromItemWithoutIdentAndWithoutDisplayString;
                }
                else
                {
                    return GetTextLadNameForInvalidIdent(displayName);
                }
            }
            return GetTextLadNameForIdent(ident);
        }
        public string GetTextLadNameForLREF(IInstruction instruction, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName)
        {
            if (instruction == null)
            {
                throw new System.ArgumentNullException("instruction");
            }
            // The instruction must also be an IIdent; otherwise the cast throws
            // InvalidCastException.
            string instructionName = ((IIdent)instruction).Display();
            // Any one of the three instance hints adds the prefix. With only hasInstanceReference
            // set, the parameter name is empty, so an instruction displayed as TON gives .TON.
            if (hasInstanceReference || instanceIdent != null || !string.IsNullOrEmpty(instanceDisplayName))
            {
                return GetTextLadNameForParameter(instanceIdent, instanceDisplayName) + "." + instructionName;
            }
            return instructionName;
        }
    }
}
