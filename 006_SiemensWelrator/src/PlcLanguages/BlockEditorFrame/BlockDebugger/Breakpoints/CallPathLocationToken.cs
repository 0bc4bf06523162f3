/*
 * Location token that the parser can bind to a resolved block. BlockType is derived from that
 * block and is BlockClass.NONE while nothing is bound. Accept sends the token to the visitor's
 * location-specific method instead of the generic one.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICallPathTokenVisitor = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ICallPathTokenVisitor;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal class CallPathLocationToken : CallPathToken
    {
        internal ICoreObject Block { get; set; }
        internal BlockClass BlockType
        {
            get
            {
                ICoreObject block = Block;
                if (block != null)
                {
                    return block.GetBlockType();
                }

                return BlockClass.NONE;
            }
        }

        internal override void Accept(ICallPathTokenVisitor visitor)
        {
            visitor.VisitLocationToken(this);
        }
    }
}
