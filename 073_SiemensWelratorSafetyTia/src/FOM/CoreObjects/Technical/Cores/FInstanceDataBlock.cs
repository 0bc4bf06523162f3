using System;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.HwHandling.DOLWarehouse;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Automation.ObjectFrame.DataModel.FrameObjectRelations;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Helpers;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.Safety.Interface.FOM.Exceptions;
using Siemens.Welrator.Lang.Blocks;
using Siemens.Welrator.PlcLanguages.Lang.Types;
using Siemens.Welrator.Safety.Interface.SourceExtractor;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using GetSourceCode = Siemens.Welrator.Safety.Interface.SourceExtractor.IBlockSourceFileWriter;
using FDataBlock = global::Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Blocks.Cores.FDataBlock;
using DatablockType = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    /// <summary>
    /// Instance DB wrapper that caches its function block and re-resolves it whenever the DB's type
    /// reference changes.
    /// </summary>
    internal class FInstanceDataBlock : FDataBlock, IFInstanceDataBlock
    {
        private readonly IIdentManagerProgramXRef m_IdentManagerProgramXRef;
        private IFFunctionBlock m_FFunctionBlock;
        private bool m_HasStandardIdb;

        public FInstanceDataBlock(ICoreObject iecplBlock, BlockData blockData, IIdentManagerProgramXRef identManagerProgramXRef) : base(iecplBlock, blockData)
        {
            m_IdentManagerProgramXRef = identManagerProgramXRef;
            // Online blocks and DBs that are not instance DBs never block registration here.
            if (!IsOnlineBlock && iecplBlock.IsValidNoRef() && DataBlock != null)
            {
                if (DataBlock.DatablockType.Type == DatablockType.None)
                {
                    // A DB without an instance type cannot be resolved to an FB, so it is not
                    // registered.
                    IsRegisterAllowed = false;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Drops the cached FB so a disposed wrapper holds no reference to it.
            m_FFunctionBlock = null;
        }

        public override bool TryGetVersionGuidOfLibraryBlock(out Guid guid)
        {
            guid = Guid.Empty;

            // Without an FB there is no library version, so the guid stays empty and the result is
            // false.
            if (TryGetFunctionBlock(out var fbRef))
            {
                return TryGetGuidOfLibraryBlock(fbRef.TryGetVersionGuidOfLibraryBlock, out guid);
            }
            return false;
        }

        public override bool TryGetTypeGuidOfLibraryBlock(out Guid guid)
        {
            guid = Guid.Empty;

            // Same rule as the version guid: the type guid is read from the FB.
            if (TryGetFunctionBlock(out var fbRef))
            {
                return TryGetGuidOfLibraryBlock(fbRef.TryGetTypeGuidOfLibraryBlock, out guid);
            }
            return false;
        }

        /// <summary>
        /// References the function block which this instance data block is associated with. Throws an exception if no FB is referenced
        /// </summary>
        public IFFunctionBlock FunctionBlock
        {
            get
            {
                CheckForIsValid();

                // Empty FB references surface here as an exception; use TryGetFunctionBlock to
                // avoid it.
                if (!TryGetFunctionBlock(out var functionBlock))
                {
                    throw new InvalidOperationException("This Idb has no Fb!");
                }
                return functionBlock;
            }
        }

        /// <summary>
        /// Checks if an FB is referenced by this Idb
        /// </summary>
        /// <param name="fFunctionBlock">If an FB is referenced then it is returned threw this parameter. Otherwise it returns null</param>
        /// <returns>True if an FB is referenced by this Idb</returns>
        public bool TryGetFunctionBlock(out IFFunctionBlock fFunctionBlock)
        {
            fFunctionBlock = ValidateAndGetFb();
            return fFunctionBlock != null;
        }

        /// <summary>
        /// If true then there is a caller for example OB1
        /// </summary>
        public bool HasCaller => m_IdentManagerProgramXRef.DetermineUsagesOfBlock(Block.CoreObject).Any();

        /// <summary>
        /// Checks if an FB is referenced by this Idb
        /// </summary>
        public bool HasFunctionBlock => TryGetFunctionBlock(out _);

        /// <summary>
        /// Checks if the referenced functionBlock was created by Standard
        /// </summary>
        public bool HasStandardFunctionBlock
        {
            get
            {
                // Called for its side effect, which refreshes m_HasStandardIdb before that flag is
                // read.
                ValidateAndGetFb();
                return m_HasStandardIdb;
            }
        }

        private bool IsOnlineBlock => CoreObject.IsTypeOf(typeof(OnlineDataBlockData));

        /// <summary>
        /// Validate cache and return the FB of this Idb if one is referenced
        /// </summary>
        private IFFunctionBlock ValidateAndGetFb()
        {
            // A false result means the cache is stale or empty, so the FB is resolved again from
            // the source block.
            if (!NeedToReloadCachedFBofIDBFor(m_FFunctionBlock, out var refNumber, out var refName))
            {
                m_FFunctionBlock = null;
                m_HasStandardIdb = false;
                var assignedBlock = Block.SourceObject as ICodeBlock;
                if (assignedBlock != null)
                {
                    // A match on either number or name is enough; if neither matches, or there is
                    // no code source block, the result stays null.
                    if (refNumber == assignedBlock.Number || refName == assignedBlock.Name)
                    {
                        // TryCreate fails for a block the factory cannot wrap as failsafe, which
                        // marks the FB as created by Standard.
                        m_HasStandardIdb = !BlockData.FailsafeObjectFactory.TryCreate(assignedBlock.CoreObject, out m_FFunctionBlock);
                        return m_FFunctionBlock;
                    }
                }
            }
            return m_FFunctionBlock;
        }

        /// <summary>
        /// Checks if the name or the number of the references with the input functionBlock is the same
        /// </summary>
        /// <param name="functionBlock">FB with the data (name and number) is compared with the cached referenced FB</param>
        /// <param name="refNumber">Number of the referenced FB</param>
        /// <param name="refName">Name of the referenced FB</param>
        private bool NeedToReloadCachedFBofIDBFor(IFFunctionBlock functionBlock, out int refNumber, out string refName)
        {
            // The DB's type reference is always recomputed, so callers get current values even
            // when the cache is kept.
            BlockId idbId = DataBlock.DatablockType.OfType;
            refNumber = idbId.Number;
            refName = idbId.Name;

            // Returns true only when a cached FB exists, is still valid, and matches both the
            // referenced number and name.
            if (m_FFunctionBlock == null)
            {
                return false;
            }

            if (!m_FFunctionBlock.IsValid)
            {
                return false;
            }

            if (refNumber != functionBlock.BlockNumber || refName != functionBlock.BlockName)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The delegate's own return value is ignored; success means only that a non-empty guid
        /// came back.
        /// </summary>
        private bool TryGetGuidOfLibraryBlock(TryGetGuidDelegate f, out Guid guid)
        {
            guid = Guid.Empty;

            // An invalid wrapper or a missing FB yields Guid.Empty, so the result is false.
            if (IsValid && HasFunctionBlock)
            {
                f(out guid);
            }

            return !guid.Equals(Guid.Empty);
        }

        private delegate bool TryGetGuidDelegate(out Guid result);
    }
}
