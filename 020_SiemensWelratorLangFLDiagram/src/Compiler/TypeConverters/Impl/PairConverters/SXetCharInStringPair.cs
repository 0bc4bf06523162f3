/*
 * Extracts the position operand from a string-character storage access for string-character
 * conversion pairs. It takes the last base access object of the operand and resolves that object's
 * final reference index through the operand's own ident manager.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Symbols.DOLExternal.Project;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters
{
    internal abstract class SXetCharInStringPair : SXetPair
    {
        public SXetCharInStringPair(IConvertiblePairDependency dependency, TypeClass srcType, TypeClass destType) : base(dependency, srcType, destType) { }

        /// <summary>
        /// Returns null when the operand is null. Otherwise the last access object must carry at
        /// least one reference index.
        /// </summary>
        internal static IIdent GetStringCharPos(ISimaticStorage stringCharOperand)
        {
            IIdent posRef = null;
            if (stringCharOperand != null)
            {
                int lastIndex = stringCharOperand.BaseAccessObjects.Length - 1;
                var lastBao = stringCharOperand.BaseAccessObjects[lastIndex];
                if (lastBao != null && lastBao.RefIdIndices != null && lastBao.RefIdIndices.Length > 0)
                {
                    // The operand is cast to IIdent so the lookup goes through its ident manager,
                    // and the last index in the list is used.
                    posRef = ((IIdent)stringCharOperand).IdentManager.Get(lastBao.RefIdIndices[lastBao.RefIdIndices.Length - 1]);
                }
                else
                {
                    // A missing or empty index list is reported as a generator error instead of
                    // returning null.
                    throw new PlusGeneratorException("Error in GetStringCharPos");
                }
            }
            return posRef;
        }
    }
}
