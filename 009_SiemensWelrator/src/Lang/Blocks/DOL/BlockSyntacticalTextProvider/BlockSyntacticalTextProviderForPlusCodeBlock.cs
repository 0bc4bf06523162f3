/*
 * Supplies the text form of a code block of the IPlusCodeBlockInternal kind, reusing the
 * code-block text and changing only the user-defined attributes, which gain a pass-registers entry
 * for global blocks.
 */
using Siemens.Welrator.Lang.IO.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Load.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IO.DOLInternal.OB;
using Siemens.Automation.DomainServices.Hwcn;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Automation.DomainModel.Tools;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Blocks.DOLInternal;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    /// <summary>
    /// Class to provide syntactical representation of a PCode.
    /// </summary>
    internal class BlockSyntacticalTextProviderForPlusCodeBlock : BlockSyntacticalTextProviderForCodeBlockBase
    {
        IPlusCodeBlockInternal PlusCodeBlock => (IPlusCodeBlockInternal) IIECPLObject;

        bool IsGlobal => PlusCodeBlock.IsGlobal;

        public BlockSyntacticalTextProviderForPlusCodeBlock(IPlusCodeBlockInternal plusCodeBlock)
            : base(plusCodeBlock)
        {
        }

        /// <summary>
        /// The base text is built first, so the S7_Pass_Registers entry, led by a semicolon
        /// separator, goes at the end of the attribute string, and only when IsGlobal is true.
        /// </summary>
        protected override void GetUserDefinedAttributes(ref string udaString)
		{
			base.GetUserDefinedAttributes(ref udaString);
            if (IsGlobal)
			    udaString =  udaString + "; S7_Pass_Registers := 'TRUE' ";
		}
    }
}
