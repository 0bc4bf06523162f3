/*
 * Works out the base byte offset for an actual operand accessed through a variable index,
 * computing it on first request and caching it. Outside native code the storage's own base offset
 * is used. In native code the member's relative offset is used only for a simple indexed access,
 * and 0 is used otherwise.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public sealed class ActualVariableIndexAccessInfo : ActualAccessInfo
    {
        /// <summary>
        /// -1 marks the offset as not computed; 0 is a valid cached result.
        /// </summary>
        private int m_BaseOffset = -1;

        public int GetBaseOffset()
        {
            if (m_BaseOffset == -1)
            {
                if (!(Operand is ISimaticStorage))
                    throw new PlusExpandException("Operand must be simatic storage.");

                if (!IsInNative)
                {
                    m_BaseOffset = (int)(Operand as ISimaticStorageExtended).GetBaseOffset(MemoryArea.Undef);
                }
                else
                {
                    var accessObject = (Operand as ISimaticStorageExtended).AccessObjects[0];
                    // The relative offset is taken only when the first access object carries
                    // reference indices and none of the excluded cases apply: a root temp
                    // reference, a variable index at this level, a variable-length array access
                    // sequence, or a VariantElem or PIQQVariableLengthArray type.
                    if (accessObject.RefIdIndices != null && accessObject.RefIdIndices.Length > 0
                            && !PlusExpandUtilities.IsRootTempReference(Operand) 
                            && !PlusExpandUtilities.LevelHasVarIndex(accessObject, Operand.IdentManager)
                            && !PlusExpandUtilities.NeedsVariableLengthArrayAccessSequence(Operand)
                            && accessObject.Type.TypeClass != TypeClass.VariantElem
                            && accessObject.Type.TypeClass != TypeClass.PIQQVariableLengthArray)
                    {
                        var member = (Operand as ISimaticStorageExtended).AccessObjects[0].GetMember();
                        m_BaseOffset = member.MemoryLayout.Member.Relative;
                    }
                    else
                    {
                        m_BaseOffset = 0;
                    }
                }
            }
            return m_BaseOffset;
        }

        public ActualVariableIndexAccessInfo() { }
        public ActualVariableIndexAccessInfo(ActualVariableIndexAccessInfo copyInfo) : base(copyInfo) { }
    }
}
