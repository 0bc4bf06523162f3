/*
 * Answers cross-reference questions about a PLC program: which blocks a block uses, which blocks
 * or objects use a block, a block's instance data blocks, the instance DB behind one call
 * location, and which blocks use a tag or which tags a block uses. It also builds the call-path
 * grid. Most queries create a fresh FrameInformation from the working context, set its
 * TargetProgram and ask its IdentQueryService. When a Try query fails, the method returns an empty
 * list rather than throwing. User lookups dispatch on the exact type name: code blocks go through
 * the ident manager, while data blocks and user types go through an object-frame query. Results
 * are copied into new lists, and some of them have duplicates removed while keeping
 * first-occurrence order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.PlcLanguages.Platform.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Hardware;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    public class XRefInformationImplementation : AbstractDlc, IXRefInformation
    {
        public event CallPathSelectionChanged CallPathSelectionChanged;
        private void InvokeCallPathSelectionChanged(CallPathArguments args)
        {
            // Copying the delegate to a local means an unsubscribe on another thread between the
            // null check and the call cannot leave a null to invoke.
            CallPathSelectionChanged handler = CallPathSelectionChanged;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Initializes the connections and call path grid.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        /// <param name="callPathDepth">The call path depth.</param>
        /// <remarks>The parent of this view has to configure the grid (e.g. used View object).</remarks>
        public object InitCallPathGrid(ICodeBlock codeBlock, int callPathDepth)
        {
            // The layout file is looked up as MetaDirectory/DomainGrid/<this name>. If the meta
            // directory does not exist, resourcePath stays empty and is passed to ConfigureGrid
            // unchanged.
            string corePath = "Welrator-Lang-CallPathGridLayout.xml";
            string resourcePath = string.Empty;

            string metaDirectory = PlatformEnvironment.MetaDirectory;
            if (System.IO.Directory.Exists(metaDirectory))
                resourcePath = System.IO.Path.Combine(metaDirectory, "DomainGrid", corePath);

            DomainGrid grid = new DomainGrid();
            grid.ConfigureGrid(resourcePath);
            grid.SetWorkingContext(this.WorkingContext);

            #region SetCollectionPolicy 
            // Set policy manually, until domain grid takes the policy based on the model
            grid.SetCollectionPolicy("Siemens.Welrator.PlcLanguages.PLCrossRef.DependencyFactory", "CallPath");
            #endregion

            // Link current CodeBlock with grid
            if (codeBlock != null)
            {
                FrameInformation frameinfo = new FrameInformation(base.WorkingContext);
                // The casts here and on the next lines throw InvalidCastException if codeBlock
                // does not also implement ITargetInfoProvider and IBusinessLogicObject.
                frameinfo.TargetProgram = ((ITargetInfoProvider)codeBlock).ControllerTarget;

                // Build context object for Grid
                NameObjectCollection griContext = new NameObjectCollection();
                griContext.Add("CodeBlock", ((IBusinessLogicObject)codeBlock).CoreObject);
                // This stores the delegate value the event holds at this moment. Delegates are
                // immutable, so handlers subscribed after InitCallPathGrid are not part of what
                // the grid receives.
                griContext.Add("CallPathEvent", this.CallPathSelectionChanged);
                griContext.Add("CallPathHierarchyDepth", callPathDepth);
                griContext.Add("FrameInformations", frameinfo);

                // Set context and update Grid
                grid.SetContextObject(griContext);
                // The grid is only created when a code block was given. With a null codeBlock, the
                // returned grid is configured and has its context and policy set, but no context
                // object and no CreateGrid call.
                grid.CreateGrid((ResourceManager)null);
            }

            return grid;
        }

        /// <summary>
        /// Only code blocks and data blocks (checked with IsTypeOf, so derived types count) are
        /// queried. A null object, any other type, or a failed query gives an empty list.
        /// </summary>
        public IList<ICoreObject> GetBlocksUsedBy(ICoreObject refObject, BlockClass type, bool inInterface)
        {
            if (refObject == null)
            {
                return new List<ICoreObject>();
            }

            if (!refObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.CodeBlockData.FullName) &&
                !refObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName))
            {
                return new List<ICoreObject>();
            }

            FrameInformation frameinfo = new FrameInformation(base.WorkingContext);
            // The target comes from the facade's controller lookup for refObject, whereas
            // GetTagsUsedBy sets TargetProgram to the object itself.
            frameinfo.TargetProgram = IecplUtilitiesFacade.Instance.GetControllerTarget(refObject);

            IEnumerable usedBlocks;
            bool success = frameinfo.IdentQueryService.TryGetBlocksUsedBy(refObject, type, out usedBlocks);
            if (!success)
            {
                return new List<ICoreObject>();
            }

            // Copy into list first as only unique elements are allowed to be returned.
            IList<ICoreObject> usedByBlocks = new List<ICoreObject>();
            // The foreach casts each element of the non-generic sequence to ICoreObject, so an
            // element of another type would throw InvalidCastException. Duplicates are dropped
            // with a linear Contains check per element.
            foreach (ICoreObject core in usedBlocks)
            {
                if (!usedByBlocks.Contains(core))
                {
                    usedByBlocks.Add(core);
                }
            }

            return usedByBlocks;
        }

        /// <summary>
        /// Looks through every instance DB that callee generated. For each one it looks for an
        /// IAufDBBlock ident that references that DB, is owned by caller, and has an incoming call
        /// or SF call location whose NetId and UId both equal the arguments, for example netId 3
        /// and uId 12. It returns the first such DB, or null. It throws CrossRefException as soon
        /// as a generated DB has no IIECPLObject business logic, even if a later DB would have
        /// matched.
        /// </summary>
        public ICoreObject GetIdbForLocation(ICoreObject caller, ICoreObject callee, int netId, int uId)
        {
            using (var generatedIDBs = callee.GetLinkedObjects(FunctionalObjectData.GeneratedByThis))
            {
                foreach (ICoreObject idbCore in generatedIDBs)
                {
                    var idbBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(idbCore) as IIECPLObject;
                    if (idbBlock == null)
                        throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

                    // The external registration lasts only for this using block. It is also
                    // released when the method returns from inside the loops, because a return
                    // runs the using's Dispose.
                    using (idbBlock.IdentManager.Register(IdentManagerRegisterMode.External))
                    {
                        var identObjectTypeMatch = new List<Type>() { typeof(IAufDBBlock) };
                        var frameinfo = new FrameInformation(base.WorkingContext);
                        frameinfo.TargetProgram = callee.GetTarget();
                        IEnumerable<IIdent> allRefIdents;

                        bool ok = frameinfo.IdentQueryService.TryGetAllIdentsReferencingToBlock(identObjectTypeMatch, idbBlock.IdentManager, out allRefIdents);
                        // A failed query skips only this DB, and the search continues with the
                        // next generated one.
                        if (!ok)
                            continue;

                        foreach (IIdent idAD in allRefIdents)
                        {
                            var parent = GetParent(idAD);

                            // Because both operands are interface references, == compares object
                            // identity here, not equality of content.
                            if (caller == parent)
                            {
                                foreach (var location in idAD.Locations)
                                {
                                    if (location.AccessKind == CrossRefAccessKind.IncomingCall ||
                                        location.AccessKind == CrossRefAccessKind.IncomingSfCall)
                                    {
                                        if (location.NetId == netId && location.UId == uId)
                                        {
                                            return idbCore;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Walks ident, then its IdentManager, then ExternalContext, then ContextObject, returning
        /// null at the first missing link instead of throwing.
        /// </summary>
        static ICoreObject GetParent(IIdent ident)
        {
            if (ident == null)
                return null;

            var im = ident.IdentManager;
            var ectx = im?.ExternalContext;
            return ectx?.ContextObject;
        }

        public IList<ICoreObject> GetBlockUsers(ICoreObject refObject, BlockClass type, bool inInterface)
        {
            if (refObject == null)
            {
                return new List<ICoreObject>();
            }

            IObjectTypeInfo objectType = refObject.GetObjectType();
            // The switch matches the full type name exactly, so a subtype of these classes falls
            // to the default case and gets an empty list, unlike the IsTypeOf checks in
            // GetBlocksUsedBy.
            switch (objectType.FullName)
            {
                case "Siemens.Welrator.Lang.Model.Blocks.DataBlockData":
                case "Siemens.Welrator.Lang.Model.Blocks.UserTypeData":
                    return GetUsedBlocksOfTypeDbOrUdt(refObject, inInterface, objectType);

                case "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData":
                    return GetUsedBlocksOfTypeCodeBlock(refObject);

                default:
                    return new List<ICoreObject>();
            }
        }

        /// <summary>
        /// Registers the block's ident manager in interface-only mode, then finds ITypeOperand
        /// idents that reference the block. Each ident whose locations are not all hidden adds its
        /// parent block once. The result lists distinct parent blocks in first-seen order. It
        /// throws CrossRefException if the block's IIECPLObject cannot be obtained.
        /// </summary>
        private IList<ICoreObject> GetUsedBlocksOfTypeCodeBlock(ICoreObject refObject)
        {
            var iecPl = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(refObject);
            if (iecPl == null)
                throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

            var frameinfo = new FrameInformation(base.WorkingContext);
            frameinfo.TargetProgram = iecPl.ControllerTarget;

            var resultList = new List<ICoreObject>();
            using (iecPl.IdentManager.Register(IdentManagerRegisterMode.OnlyInterface))
            {
                IList<Type> identObjectTypeMatch = new List<Type>() { typeof(ITypeOperand) };

                IEnumerable<IIdent> allRefIdents;
                bool success = frameinfo.IdentQueryService.TryGetAllIdentsReferencingToBlock(identObjectTypeMatch, iecPl.IdentManager, out allRefIdents);
                if (!success)
                    return new List<ICoreObject>();

                foreach (IIdent refInfo in allRefIdents)
                {
                    foreach (var location in refInfo.Locations)
                    {
                        // Hidden locations do not count, so an ident whose locations are all
                        // hidden contributes no block.
                        if (location.Hidden)
                            continue;

                        ICoreObject blomo = IdentHelpers.GetParentBlock(refInfo);
                        if (!resultList.Contains(blomo))
                        {
                            resultList.Add(blomo);
                            // The break ends the location scan once the parent is added. If the
                            // parent is already listed, the scan goes on but can add nothing new.
                            break;
                        }
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// For user-type queries the inInterface flag decides the result first: true always gives
        /// an empty list. Otherwise an object-frame query is built over the derived objects of
        /// oType, with refObject passed as the object set. The caller objects it yields are
        /// collected without duplicates.
        /// </summary>
        private static IList<ICoreObject> GetUsedBlocksOfTypeDbOrUdt(ICoreObject refObject, bool inInterface, IObjectTypeInfo oType)
        {
            if (inInterface)
            {
                // Disable backlinkevaluator with internal usages
                return new List<ICoreObject>();
            }

            ICoreObject[] object_set = new ICoreObject[] { refObject };
            StringBuilder query = new StringBuilder();

            query.Append("USING Siemens.Automation.ObjectFrame ")
            .Append("USING Siemens.Automation.DomainModel ")
            .Append("USING Siemens.Welrator.Lang.Model.Blocks ")
            .Append("USING Siemens.Welrator.Lang.Model.Idents ")
            .Append("USING Siemens.Welrator.HwConfiguration.Model ")
            .Append("SELECT caller.OBJECTS FROM OBJECTS (DERIVED(")
            .Append(oType.FullName)
            .Append(")) ta, ");
            // A data block is followed along IsGeneratedFrom and a user type along
            // GeneratedByThis. For any other type name no relation clause is appended, which
            // GetBlockUsers never passes.
            if (oType.FullName == "Siemens.Welrator.Lang.Model.Blocks.DataBlockData")
            {
                query.Append("ta->IsGeneratedFrom caller ");
            }
            else if (oType.FullName == "Siemens.Welrator.Lang.Model.Blocks.UserTypeData")
            {
                query.Append("ta->GeneratedByThis caller ");
            }

            IList<ICoreObject> returnList = new List<ICoreObject>();

            IQueryExpression queryExp = refObject.Context.CreateQuery(query.ToString());
            using (IQueryEnumerator qenum = refObject.Context.GetQueryEnumerator(queryExp, object_set))
            {
                foreach (ICoreObject core in qenum)
                {
                    if (!returnList.Contains(core))
                    {
                        returnList.Add(core);
                    }
                }
            }

            return returnList;
        }

        /// <summary>
        /// A code block follows FunctionalObjectData.GeneratedByThis and a user type follows
        /// DataTypeData.GeneratedByThis. Other types, a null parent, or no linked collection give
        /// an empty list. Linked objects are copied as they come, without removing duplicates.
        /// </summary>
        public IList<ICoreObject> GetInstanceDBs(ICoreObject parent)
        {
            if (parent == null)
            {
                return new List<ICoreObject>();
            }

            RelationId relation;
            IObjectTypeInfo oType = parent.GetObjectType();
            switch (oType.FullName)
            {
                case "Siemens.Welrator.Lang.Model.Blocks.CodeBlockData":
                    relation = FunctionalObjectData.GeneratedByThis;
                    break;
                case "Siemens.Welrator.Lang.Model.Blocks.UserTypeData":
                    relation = Siemens.Welrator.Lang.Model.Blocks.DataTypeData.GeneratedByThis;
                    break;

                default:
                    return new List<ICoreObject>();
            }

            IList<ICoreObject> returnList = new List<ICoreObject>();
            // A using statement accepts a null resource, so a null result from TryGetLinkedObjects
            // reaches the check below without an exception.
            using (ICoreObjectCollection generatedIDBs = parent.TryGetLinkedObjects(relation))
            {
                if (generatedIDBs == null)
                {
                    return new List<ICoreObject>();
                }

                foreach (ICoreObject core in generatedIDBs)
                {
                    returnList.Add(core);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Unlike the other queries here, this one throws on a null or non-tag argument instead of
        /// returning an empty list. Its results are not de-duplicated.
        /// </summary>
        public IList<ICoreObject> GetTagUsers(ICoreObject tagObject)
        {
            if (tagObject == null)
            {
                throw new ArgumentNullException("tagObject");
            }

            if (!tagObject.IsTypeOf(EAMTZTagData.FullName))
            {
                throw new ArgumentException("tagObject is not of type 'EAMTZTagData'");
            }

            FrameInformation frameinfo = new FrameInformation(base.WorkingContext);
            // The tag itself becomes the target program for the query.
            frameinfo.TargetProgram = tagObject;

            IEnumerable tagUsers;
            IList<ICoreObject> returnList = new List<ICoreObject>();
            bool success = frameinfo.IdentQueryService.TryGetTagUsers(tagObject, out tagUsers);
            if (success)
            {
                foreach (ICoreObject core in tagUsers)
                {
                    returnList.Add(core);
                }
            }

            return returnList;
        }

        /// <summary>
        /// No type check is made on refObject, so any object is passed straight to
        /// TryGetTagsUsedByBlock, with refObject itself as the target program.
        /// </summary>
        public IList<ICoreObject> GetTagsUsedBy(ICoreObject refObject)
        {
            if (refObject == null)
            {
                return new List<ICoreObject>();
            }

            IEnumerable usedTags;
            FrameInformation frameinfo = new FrameInformation(base.WorkingContext);
            frameinfo.TargetProgram = refObject;
            bool success = frameinfo.IdentQueryService.TryGetTagsUsedByBlock(refObject, out usedTags);
            if (!success)
            {
                return new List<ICoreObject>();
            }

            // Copy into list first as only unique elements are allowed to be returned.
            IList<ICoreObject> usedByBlocks = new List<ICoreObject>();
            foreach (ICoreObject core in usedTags)
            {
                if (!usedByBlocks.Contains(core))
                {
                    usedByBlocks.Add(core);
                }
            }

            return usedByBlocks;
        }
    }
}
