/*
 * Serves a controller target's blocks without reading any device: each connect call reports
 * success and disconnect does nothing. Block lookups scan the objects linked to ControllerTarget
 * through SWObjectsBelongingToMe and keep only code and data blocks. The offline-object lookup
 * maps the block to a class and number and then uses the same scan. Reads, document queries and
 * cache merges return null, and the background read handlers do nothing.
 */
#pragma warning disable
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq.Expressions;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Block.Compiler.Internal.Complib;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.IdentManager.Internal;
using Siemens.Welrator.Lang.Library.SystemLibrary.Internal;
using Siemens.Welrator.Lang.LoadableAccess;
using Siemens.Welrator.Lang.Loader.PlcContent;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.Providers;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.TagEnvironment;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal.TargetAccessModes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Blocks.Comparer;
using Siemens.Welrator.Lang.Model.Profiles;
using Siemens.Welrator.Lang.Model.TYPES;
using Siemens.Welrator.Lang.Model.Versions;
using Siemens.Welrator.Lang.NamedValueTypes;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Impl;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Platform.DOLInternal.DataTypes;
using Siemens.Welrator.Lang.ProgUnit;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.IPathing;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetAdressing.Paths;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetReferences;
using Siemens.Welrator.Lang.TagSystem;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.Access;
using Siemens.Welrator.Lang.Types.DOLInternal.DeclarationTableCore;
using Siemens.Welrator.Lang.Types.DOLInternal.Native.Attributes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Toolbox.DotNet;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal class NUnitTargetCache : TargetCache
    {
        /// <summary>
        /// The flags the controller target's blocks are read with: the framework's ongoing read of the shared schema.
        /// The value is the stand-in object frame's: it keeps every object in memory, in one schema, and its lookups heed
        /// only a link's direction; all 64 bits of its flags are named, so the value is its forward lookup
        /// (GetDestObjects, as GetLinkedObject reads a relation by default).
        /// </summary>
        private const Automation.ObjectFrame.GetLinkedObjectsFlags OngoingReadFlags_SharedSchema = Automation.ObjectFrame.GetLinkedObjectsFlags.GetDestObjects;

        /// <summary>
        /// The workingContext argument is not used. Only onlineTarget goes to the base constructor.
        /// </summary>
        public NUnitTargetCache(ISwControllerTarget onlineTarget, IWorkingContext workingContext)
            : base(onlineTarget)
        {
            // Removes both handlers from the base's AsyncRead worker, if there is one. Starting
            // that worker then runs neither of these methods. Removing a handler that was never
            // attached has no effect.
            if (AsyncRead != null)
            {
                AsyncRead.DoWork -= AsyncGetBlocksOnTarget;
                AsyncRead.RunWorkerCompleted -= AsyncGetBlocksOnTargetFinished;
            }
        }

        #region Protected Override Functions

        internal override ConnectResult Connect()
        {
            // Always succeeds, because no connection is opened.
            return ConnectResult.Success;
        }

        internal override ConnectResult Connect(NeededProtectionLevel protectionLevel, bool showDialog)
        {
            // The protection level and the dialog flag are ignored, and the result is always
            // Success.
            return ConnectResult.Success;
        }

        internal override void Disconnect()
        {
        }

        /// <summary>
        /// offlineBlockObject must not be null. Any object that is neither a code block nor a data
        /// block returns null without a scan.
        /// </summary>
        internal override Automation.ObjectFrame.ICoreObject GetBlockObject(Automation.ObjectFrame.ICoreObject offlineBlockObject)
        {
            if (offlineBlockObject.IsTypeOf(CodeBlockData.FullName) || offlineBlockObject.IsTypeOf(DataBlockData.FullName))
            {
                var genData = (IGeneralBlockSourceData)offlineBlockObject.GetAttributeSet(GeneralBlockSourceDataAccessor.Type);
                // The block type becomes a BlockClass here, and the overload turns it back with
                // ToBlockType for the comparison. Example: an offline data block with number 5
                // matches the linked data block with number 5.
                return GetBlockObject(genData.BlockType.ToBlockClass(), genData.Number);
            }
            return null;
        }

        /// <summary>
        /// Returns the first linked block whose type and number both match, or null if none does.
        /// </summary>
        internal override Automation.ObjectFrame.ICoreObject GetBlockObject(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, int number)
        {
            Automation.ObjectFrame.ICoreObject targetObject = null;

            // OngoingReadFlags_SharedSchema is the same flag set that GetBlockObjects uses, so
            // both lookups see the same set of linked objects.
            var objects = ControllerTarget.GetLinkedObjects(Automation.DomainModel.SWObjectData.InRelations.SWObjectsBelongingToMe, OngoingReadFlags_SharedSchema);
            foreach (Automation.ObjectFrame.ICoreObject nextObject in objects)
            {
                if (nextObject.IsTypeOf(CodeBlockData.FullName) || nextObject.IsTypeOf(DataBlockData.FullName))
                {
                    var genData = (IGeneralBlockSourceData)nextObject.GetAttributeSet(GeneralBlockSourceDataAccessor.Type);
                    // The match needs both the type and the number. With duplicates, the first in
                    // enumeration order wins.
                    if (genData.BlockType == type.ToBlockType() && genData.Number == number)
                    {
                        targetObject = nextObject;
                        // Leaving the loop here still reaches the Dispose call below, which
                        // releases the linked-object collection.
                        break;
                    }
                }
            }
            objects.Dispose();

            return targetObject;
        }

        /// <summary>
        /// Collects every linked block of the given type, whatever its number, in enumeration
        /// order.
        /// </summary>
        internal override int GetBlockObjects(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, out System.Collections.IList foundBlocks)
        {
            // foundBlocks is always a fresh list and never null. With no match it stays empty.
            foundBlocks = new List<Automation.ObjectFrame.ICoreObject>();

            var objects = ControllerTarget.GetLinkedObjects(Automation.DomainModel.SWObjectData.InRelations.SWObjectsBelongingToMe, OngoingReadFlags_SharedSchema);
            foreach (Automation.ObjectFrame.ICoreObject nextObject in objects)
            {
                if (nextObject.IsTypeOf(CodeBlockData.FullName) || nextObject.IsTypeOf(DataBlockData.FullName))
                {
                    var genData = (IGeneralBlockSourceData)nextObject.GetAttributeSet(GeneralBlockSourceDataAccessor.Type);
                    // The number is not compared here. Example: with code blocks 1 and 2 and data
                    // block 3, asking for the code block class yields blocks 1 and 2.
                    if (genData.BlockType == type.ToBlockType())
                    {
                        foundBlocks.Add(nextObject);
                    }
                }
            }
            objects.Dispose();

            // Returns 0 whether or not anything was found. Callers check foundBlocks.Count to
            // learn whether blocks exist.
            return 0;
        }

        /// <summary>
        /// Nothing is read from a device, so every type, number and flag combination yields null.
        /// </summary>
        internal override object ReadBlock(Automation.OnlineAccess.OnlineInterface.OamBlockType type, int number, Automation.OnlineAccess.OnlineInterface.OamBlockReadFlags readFlags)
        {
            return null;
        }

        /// <summary>
        /// There is no online document content, and the result is null, not an empty dictionary.
        /// </summary>
        internal override IReadOnlyDictionary<uint, byte[]> GetOnlineDocumentContent()
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so a caller that enumerates the result must
        /// check for null first.
        /// </summary>
        internal override IEnumerable<VelvoTroDocument> GetDocuments()
        {
            return null;
        }

        /// <summary>
        /// Does nothing when the background read completes.
        /// </summary>
        protected override void AsyncGetBlocksOnTargetFinished(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// The background read does no work and leaves e.Result unset.
        /// </summary>
        protected override void AsyncGetBlocksOnTarget(object sender, DoWorkEventArgs e)
        {
        }

        /// <summary>
        /// No target is read here, so there is no online version information to update.
        /// </summary>
        protected override void UpdateOnlineVersionInformation()
        {
        }

        /// <summary>
        /// Nothing is merged. Both arguments are ignored and allMergedObjects is left unchanged.
        /// </summary>
        protected override Automation.ObjectFrame.ICoreObject MergeWithCacheObject(object block, ISet<Automation.ObjectFrame.ICoreObject> allMergedObjects)
        {
            return null;
        }

        #endregion
    }
}
