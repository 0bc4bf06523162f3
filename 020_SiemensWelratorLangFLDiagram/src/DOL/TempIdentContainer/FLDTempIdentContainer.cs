/*
 * Hands out temporary Boolean compiler bits for one FLD net and recycles them. NewCompilerBit
 * creates each bit: a local stack bit access when converting to BRIVOBEX or targeting MC7, or an
 * ident from a lazily created compiler temp ident provider for MC7Plus. Every bit made through
 * GetNewCompilerBit is recorded. Bits passed back to ReturnCompilerBit go onto a stack, and
 * NextAvailableCompilerBit pops from that stack before it creates a new bit. The container also
 * tracks the net references it builds for bits, so PurgeCompilerBitRefs can delete them, and it
 * holds a lazily created list of native idents that ClearNativesConvertOnly unreserves.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Block;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.InternalDataStructures;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal.DataTypeHandling.BitSets;
using Siemens.Welrator.Lang.Platform.DOLInternal.Appendix;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using LocalStackStorageType = Siemens.Welrator.PlcLanguages.PLInternal.LocalStackStorageType;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TempIdentContainer
{
    internal class FLDTempIdentContainer : IFLDTempIdentContainer
    {
        #region Constructors

        /// <summary>
        /// identManager and net are required, but compileUnit may be null; in that case
        /// GetNewCompilerBit returns null and ClearNativeFlags skips freeing natives.
        /// </summary>
        public FLDTempIdentContainer(IIdentManager identManager, ICompileUnit compileUnit, IFLDNet net)
        {
            IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            CompileUnit = compileUnit;
            Net = net ?? throw new ArgumentNullException("net");
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Created on first access to CompilerTempIdentProvider, in Auto virtual-native mode, and
        /// reused after that.
        /// </summary>
        private ICompilerTempIdentProvider m_CompilerTempIdentProvider;
        /// <summary>
        /// Pool of returned bits, popped last-in first-out; null until the first ReturnCompilerBit
        /// and set back to null by MarkAllReturnedCompilerBitsAsUsed.
        /// </summary>
        private Stack<IIdent> m_tempOpStack;
        /// <summary>
        /// Every bit created by GetNewCompilerBit, in creation order; ReturnAllCreatedCompilerBits
        /// replays this list into the pool.
        /// </summary>
        private IList<IIdent> m_CreatedCompilerBits;
        /// <summary>
        /// References built by NewCompilerBitReference, kept so PurgeCompilerBitRefs can remove
        /// them from the net.
        /// </summary>
        private IList<IFLDReference> m_CreatedCompilerBitReferences;
        private IList<INativeIdent> m_CompilerNatives;

        #endregion

        #region private Properties

        private IIdentManager IdentManager { get; }

        private ICompileUnit CompileUnit { get; }

        /// <summary>
        /// Read from the net's compiler settings on every access, so NewCompilerBit always uses the
        /// current setting.
        /// </summary>
        private TargetType TargetType => CompilerSettingsFLD.GetTargetType(Net);

        private IFLDNet Net { get; }

        private IFLDDictionary<int, IFLDReference> References => Net.References;

        private ICompilerTempIdentProvider CompilerTempIdentProvider
        {
            get
            {
                // One shared provider per container, so ClearNativeFlags frees natives through the
                // same provider that NewCompilerBit drew them from.
                return m_CompilerTempIdentProvider ?? (m_CompilerTempIdentProvider = GetNewCompilerTempIdentProvider(UseVirtualNatives.Auto));
            }
        }

        #endregion

        #region Public Methods and Properties

        public IList<INativeIdent> CompilerNatives
        {
            get
            {
                if (m_CompilerNatives == null)
                {
                    m_CompilerNatives = TypedVector<INativeIdent>.Create();
                }
                return m_CompilerNatives;
            }
        }

        #region Methods

        /// <summary>
        /// Builds a new provider on each call without caching it. In Auto mode, virtual natives are
        /// enabled only when the net's target language level is 3 or higher, so level 2 gives
        /// false. Any other enum value throws NetException.
        /// </summary>
        public ICompilerTempIdentProvider GetNewCompilerTempIdentProvider(UseVirtualNatives useVirtualNatives)
        {
            ICompilerTempIdentProvider result = Net.Dependency.BlockLogicExtractionInterface.CreateCompilerTempIdentProvider(IdentManager);
            switch (useVirtualNatives)
            {
                case UseVirtualNatives.Disabled:
                    result.UseVirtualNatives = false;
                    break;
                case UseVirtualNatives.Enabled:
                    result.UseVirtualNatives = true;
                    break;
                case UseVirtualNatives.Auto:
                    if (Net.GetTargetLanguageLevel() >= 3)
                    {
                        result.UseVirtualNatives = true;
                    }
                    else
                    {
                        result.UseVirtualNatives = false;
                    }
                    break;
                default:
                    throw new NetException(String.Format("not supported value: {0}", useVirtualNatives));
            }
            return result;
        }

        private IIdent NewCompilerBit()
        {
            ISplSwType softwaretype = Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.TypeSystemUtilities.ToOperandSoftwareType(TypeClass.Bool, false);
            UInt32 byteOffset = 1;
            // Conversion to BRIVOBEX always uses a local stack bit, whatever the target type.
            if (Net.ConvertToLanguage == ProgrammingLanguage.BRIVOBEX)
            {
                return IdentManager.IdentFactory.CreateLStackAccess(softwaretype, byteOffset, 0, LocalStackStorageType.Bit);
            }

            switch (TargetType)
            {
                case TargetType.MC7:
                    return IdentManager.IdentFactory.CreateLStackAccess(softwaretype, byteOffset, 0, LocalStackStorageType.Bit);
                // MC7Plus draws the bit from the shared provider; a null result becomes a
                // NetException, so this branch never returns null.
                case TargetType.MC7Plus:
                    if (IdentManager != null)
                    {
                        IIdent ident = CompilerTempIdentProvider.GetTempIdent(TypeClass.Bool);
                        if (ident == null)
                        {
                            throw new NetException("NativeHeap did not return a compiler bit");
                        }
                        return ident;
                    }
                    break;
                default:
                    // Target types other than MC7 and MC7Plus are not supported for compiler bits.
                    throw new NotImplementedException();
            }

            // fallback
            return IdentManager.IdentFactory.CreateLStackAccess(softwaretype, byteOffset, 0, LocalStackStorageType.Bit);
        }


        public void ClearNativeFlags(IPlusStatement statement)
        {
            if (CompileUnit != null && statement != null)
            {
                // Frees the natives the provider assigned for this statement; the pool of returned
                // bits is cleared whether or not this runs.
                CompilerTempIdentProvider.FreeUsedNatives(statement);
            }
            ClearTempOpStack();
        }

        public void ClearTempOpStack()
        {
            m_tempOpStack?.Clear();
        }


        /// <summary>
        /// Reuses the most recently returned bit when the pool has one; otherwise it creates and
        /// records a new bit, which is null when there is no compile unit.
        /// </summary>
        public IIdent NextAvailableCompilerBit()
        {
            IIdent resultCppIdent = null;

            // reduce 'allocation' of new compiler bits (Mantis 30526)
            if (m_tempOpStack != null && m_tempOpStack.Count > 0)
            {
                resultCppIdent = (m_tempOpStack).Pop();
            }
            else
            {
                resultCppIdent = GetNewCompilerBit();
            }

            return resultCppIdent;
        }

        /// <summary>
        /// A null bit is ignored; the pool stack is created on the first non-null return.
        /// </summary>
        public void ReturnCompilerBit(IIdent compilerBit)
        {
            if (compilerBit != null)
            {
                if (m_tempOpStack == null)
                {
                    m_tempOpStack = new Stack<IIdent>();
                }
                m_tempOpStack.Push(compilerBit);
            }
        }


        /// <summary>
        /// Pushes every bit created so far into the pool, so later requests reuse them; the created
        /// list itself is left unchanged.
        /// </summary>
        public void ReturnAllCreatedCompilerBits()
        {
            if (m_CreatedCompilerBits != null)
            {
                foreach (var idCppIdent in m_CreatedCompilerBits)
                {
                    ReturnCompilerBit(idCppIdent);
                }
            }
        }

        /// <summary>
        /// Moves the pooled bits into the created list and discards the pool, so the next
        /// NextAvailableCompilerBit creates a fresh bit instead of reusing one.
        /// </summary>
        public void MarkAllReturnedCompilerBitsAsUsed()
        {
            if (m_tempOpStack != null && m_tempOpStack.Count > 0)
            {
                foreach (var compilerBit in m_tempOpStack)
                {
                    m_CreatedCompilerBits.Add(compilerBit);
                }
                m_tempOpStack = null;
            }
        }


        /// <summary>
        /// Returns null without creating anything when there is no compile unit; otherwise each new
        /// bit is appended to the created list.
        /// </summary>
        public IIdent GetNewCompilerBit()
        {
            if (CompileUnit == null)
            {
                return null;
            }

            IIdent resultCppIdent = NewCompilerBit();

            if (m_CreatedCompilerBits == null)
            {
                m_CreatedCompilerBits = new List<IIdent>();
            }
            m_CreatedCompilerBits.Add(resultCppIdent);

            return resultCppIdent;
        }

        /// <summary>
        /// Builds the reference through the net builder, binds it to the ident and displays it
        /// under the ident's name; ident must be non-null because its Name is read.
        /// </summary>
        public IFLDReference NewCompilerBitReference(IIdent ident)
        {
            IFLDReference resultReference = Net.NetBuilder.CreateReference(null);
            resultReference.Ident = ident;
            resultReference.DisplayName = ident.Name;

            if (m_CreatedCompilerBitReferences == null)
            {
                m_CreatedCompilerBitReferences = new List<IFLDReference>();
            }
            m_CreatedCompilerBitReferences.Add(resultReference);

            return resultReference;
        }

        /// <summary>
        /// Deletes each tracked reference from the net's reference dictionary; the tracking list
        /// itself is not emptied.
        /// </summary>
        public void PurgeCompilerBitRefs()
        {
            if (m_CreatedCompilerBitReferences != null)
            {
                foreach (var fldReference in m_CreatedCompilerBitReferences)
                {
                    References.Delete(fldReference);
                }
            }
        }

        /// <summary>
        /// Clears the reservation on every native and then empties the list; it does nothing when
        /// the list was never created, and it checks the field so the getter does not create the
        /// list.
        /// </summary>
        public void ClearNativesConvertOnly()
        {
            if (m_CompilerNatives != null)
            {
                foreach (INativeIdent compilerNative in CompilerNatives)
                {
                    compilerNative.Reserved = false;
                }
                CompilerNatives.Clear();
            }
        }
        #endregion
        #endregion
    }
}
