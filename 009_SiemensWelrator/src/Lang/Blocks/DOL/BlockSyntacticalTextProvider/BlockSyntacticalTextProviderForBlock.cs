/*
 * Supplies the block-specific parts of the shared block text writer. It treats the wrapped object
 * as an IBlock and gives subclasses lookups for interface sections and block attributes. It also
 * fills the attribute text that the base class's WriteUserDefinedAttributes puts inside braces.
 * That text always carries the optimized-access setting and adds the tag-readback attribute only
 * when the stored expando value parses as true.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider
{
    internal abstract class BlockSyntacticalTextProviderForBlock : BlockSyntacticalTextProviderForBlockBase
    {
        private IBlock Block
        {
            // The cast throws if the wrapped object is not an IBlock, so each member that reads
            // Block depends on the constructor having been given one.
            get { return (IBlock) IIECPLObject; }
        }

        protected BlockSyntacticalTextProviderForBlock(IBlock block)
            : base(block)
        {
        }

        protected IMember GetBlockInterfaceSection(Section section)
        {
            return MemberViewUtils.GetBlockInterfaceSection(Block, section);
        }

        protected bool GetBlockAttribute(BlockAttribute attribute)
        {
            return Block.GetBlockAttribute(attribute);
        }

        protected override void GetUserDefinedAttributes(ref string udaString)
        {
            //S7_OnlyOptimizedAccess
            udaString += (OnlySymbolicAccess ? " S7_Optimized_Access := 'TRUE' " : " S7_Optimized_Access := 'FALSE' ");
            // The readback text carries its own "; " separator. For example, with symbolic access
            // and readback both on, the result is " S7_Optimized_Access := 'TRUE' ;
            // CFC_EnableTagReadback := 'TRUE' ".
            udaString += GetCfcEnableTagReadbackAttribute();
        }

        private string GetCfcEnableTagReadbackAttribute()
        {
            bool value;
            // A missing or non-string value becomes null through "as string". Null, unparsable
            // text and "false" all make TryParse or the value check fail, so nothing is added.
            if (
                bool.TryParse(
                    Block.GetExpandoBlockAttribute(
                        "PlcLanguages.BlockInterfaceService.ClientAttributes.S7_EnableVariableReadback") as string, out value) &&
                value)
                return "; CFC_EnableTagReadback := 'TRUE' ";

            return string.Empty;
        }
    }
}
