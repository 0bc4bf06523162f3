/*
 * Prepares a declaration's storage in one of four ways: a normal block interface, an IDB copied
 * from a source block, an IDB with no source, or an array DB. The first three rely on
 * XmlPartFactory. A normal interface gets a new root and its sections, which are then stored. Both
 * IDB setups end in CreateIDBRoot: the sourced one passes the source block's root part, and the
 * sourceless one first builds a minimal unlinked root from fixed XML. Array DBs add their Header
 * and THIS members through the declaration's structural view inside a transaction.
 */
using System;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.DOLExternal.ObjectModel;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;


namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal class XmlPartSetupManager : IXmlPartSetupManager
    {
        #region ISingleton

        internal static IXmlPartSetupManager Instance { get; } = new XmlPartSetupManager();

        #endregion

        #region Functions

        // see description of Storagemanager for more information regarding the different steps
        public void SetupStorage(IStorageManager manager)
        {
            // CreateRoot replaces any existing root and links the new one as current.
            // CreateSections then wraps it and adds the section lines.
            ICoreObject sourcePart = XmlPartFactory.Instance.CreateRoot(manager);
            IXmlPartRoot root = XmlPartFactory.Instance.CreateSections(manager, sourcePart);

            // InterfaceCounter memberCount is 0 if full load
            // so we need this to interate correctly over further loops, like from the offset calculation
            int loadedMemberCount = root.LineCollection.Count;
            // The cached total is corrected and stored only on a mismatch. For example, an FB root
            // that reports 0 after a full load has six lines, so it is set to 6.
            if (loadedMemberCount != root.TotalMemberCount)
            {
                root.TotalMemberCount = loadedMemberCount;
                root.StoreCachedData();
            }

            // The root must be complete, with its lines and corrected count, before it is stored.
            manager.GetStorageInOut().StoreRoot(root, true);

            // Cleared once setup is done, so storing the root here causes no further tracking GUID
            // update.
            manager.UpdateTrackingGuid = false;
        }

        public void SetupIDB(IStorageManager manager, ICoreObject sourceBlock)
        {
            IDeclaration idb = manager.Declaration;
            IDeclaration sDecl = sourceBlock.GetDeclaration(); // cannot use ReadDeclaration, because of tracking issues

            // A source block without a root part cannot provide an interface to copy, so setup
            // stops with an exception.
            IXmlPartRoot sourceRootPart = sDecl.RootPart;
            if (sourceRootPart == null)
            {
                throw new BlockInterfaceException(string.Format("Sanity check failed!  No root part at {0}!  May be an failed XML import?", sDecl));
            }
            if (!sDecl.HasOffsets)
            {
                // The IDB copies the source's layout, so missing offsets are computed on the
                // source before copying.
                sDecl.Update(MemberProperty.Offset, false); // static part without version tracking is saved without offsets
            }

            XmlPartFactory.Instance.CreateIDBRoot(manager, sourceRootPart.PartCoreObject, sourceBlock);

            // consume GUID from old block and copy them over to the optimized IDB (MGUID) in IDBRoot
            XmlPartUtility.CopyTimeStamps(sourceBlock, idb, true);
            // consume SeqID from old block and copy them over to the optimized IDB
            idb.CoreObject.SetSequenceIDForIDB(sourceBlock);

            // A source with value errors marks the IDB root address as not compiled and puts the
            // IDB in the Error state. The error store is flushed right away.
            if (sDecl.CheckHasValueErrors())
            {
                CompilerMessage error = CompilerErrorFactory.CreateNotCompiledError(sDecl);
                idb.SetError(MemberID.Root, MemberProperty.Address, error);
                ((IDeclarationBuilder)idb).Set(InterfaceState.Error, true);
                idb.StorageManager.FlushErrorStore();
            }

            // The source block's missing-namespaces state is passed on to the IDB.
            if (((IDeclarationBuilder)sDecl).Has(InterfaceState.NoNamespacesLib))
            {
                ((IDeclarationBuilder)idb).Set(InterfaceState.NoNamespacesLib, true);
            }
        }

        public void SetupIDBwithoutSource(IStorageManager manager)
        {
            IDeclaration newInterface = manager.Declaration;

            // A Q-family IDB gets an FC root with an empty payload. Any other family gets an FB
            // root with the six standard sections in slot order.
            bool isDbctl = newInterface.BlockTypeFamily == BlockTypeFamily.Q;
            InterfacePartKind partkind = isDbctl ? InterfacePartKind.FC : InterfacePartKind.FB;
            // addCurrentInterfaceLink is false, so the existing storage is kept and this root is
            // not linked, tracked or re-sorted. It only serves as the source for CreateIDBRoot.
            ICoreObject rootObject = XmlPartFactory.Instance.CreateRoot(manager, partkind, false);
            const string rootXml = "<Root><Member ID='2' Name='Input' SubPartIndex='0'/><Member ID='3' Name='Output' SubPartIndex='1'/><Member ID='4' Name='InOut' SubPartIndex='2'/><Member ID='5' Name='Static' SubPartIndex='3'/><Member ID='6' Name='Temp' SubPartIndex='4'/><Member ID='8' Name='Constant' SubPartIndex='5'/></Root>";
            const string rootXmlIDBCtl = "<Root/>";
            rootObject.SavePayload(isDbctl ? rootXmlIDBCtl : rootXml);

            // fallback for MCT: define source block
            if (!rootObject.HasLinks(InterfaceVersionRootData.VersionElementToBlock))
            {
                // If the root has no block link, the IDB's source block is linked when one can be
                // found. When none is found, the root stays unlinked.
                ICoreObject block = newInterface.CoreObject.GetSourceBlockOfIDB(false);
                if (block != null)
                {
                    rootObject.AddLink(InterfaceVersionRootData.VersionElementToBlock, block);
                }
            }

            XmlPartFactory.Instance.CreateIDBRoot(manager, rootObject);
            // Cleared after CreateIDBRoot has locked the root and copied its context.
            rootObject.GetCoreAttributes().IsConstant = false;
        }

        public void SetupArrayDB(IStorageManager storageManager, string typeName, int upperLimit, bool thisHmiAccessible = false, bool thisHmiVisible = false, bool thisHmiWritable = false)
        {
            if (typeName == null)
            {
                throw new ArgumentNullException("typeName");
            }
            if (upperLimit < 0)
            {
                throw new ArgumentOutOfRangeException("upperLimit");
            }

            IDeclaration blockInterface = storageManager.Declaration;
            // The declaration is unlocked and a transaction is opened before members are added.
            // Disposing these scopes ends them, even when an exception is thrown.
            using (blockInterface.UnlockReadonly())
            {
                using (((IDeclarationStorage)blockInterface).Transaction())
                {
                    #region Header
                    // The Header member is hidden, not HMI-relevant and read-only for code.
                    IMemberStructuralView view = blockInterface.CreateStructuralView(ViewElements.AllElements);

                    // Header
                    CreationParameters param = new CreationParameters("Header", "ArrayDBHeader")
                                                   {
                                                                                        IsUserVisible = false,
                                                                                        IsHMIRelevant = false
                                                   };
                    IMember member = view.AddChild(param);
                    IParameterAttributesInternal attr = member.GetService<IParameterAttributesInternal>();
                    attr.IsCodeReadOnly = true;

                    // THIS
                    typeName = "Array [0 .. " + upperLimit + "] of " + typeName.Trim();
                    param = new CreationParameters("THIS", typeName)
                    {
                        IsHMIRelevant = thisHmiAccessible, // HMIAccessible
                        IsHMIVisible = thisHmiVisible, // HMIVisible
                        IsHMIReadOnly = !thisHmiWritable // HMIWritable
                    };
                    member = view.AddChild(param);

                    // Marks this member as the DB's THIS element.
                    member.GetLine().SetFlag(true, MemberFlags.IsThisSet);

                    // Only when the element type resolves to an external type object is that
                    // object's sequence ID applied to the DB.
                    ICoreObject type = member.TypeData.GetExternalType();
                    if (type != null)
                    {
                        blockInterface.CoreObject.SetSequenceIDForIDB(type);
                    }
                    #endregion
                }
            };
        }

        #endregion
    }
}
