/*
 * Builds the stored objects behind a block interface: version roots, interface parts, section
 * lines, instance DB roots and fake library roots. Each object is created by handing a
 * create-parameters dictionary to a data class's CreateInstance, normally under the declaration's
 * part container. The dictionary holds one initializer per attribute-set type. CreateRoot swaps in
 * a new current root, and CreateIDBRoot builds on it for instance DBs. CreateSections lays out the
 * section lines for the block class, and AddSection numbers them through one sub-part counter
 * shared by reference.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.ObjectModel;
using Siemens.Welrator.Lang.IPI.DOLExternal.Types;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.DOLExternal.ObjectModel;
using Siemens.Welrator.Lang.PLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.PlcBlockUdt.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.SystemLibrary.DOLExternal;
using Siemens.Welrator.Lang.Toolbox.SPL.DOLInternal.SpecialRefConverter;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal.BlockImpl.Caching;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using ICreateParams = Siemens.Automation.ObjectFrame.ICreateParams;
using CreateParams = Siemens.Automation.ObjectFrame.CreateParams;


namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal class XmlPartFactory : IXmlPartFactory
    {
        #region singleton4

        internal static IXmlPartFactory Instance
        {
            get
            {
                // Each read builds a new factory. The class has no fields, so no state carries
                // from one call to the next.
                return new XmlPartFactory();
            }
        }

        #endregion singleton

        #region Functions

        /// <summary>
        /// Creates a new empty XmlPart root of the specified kind.
        /// </summary>
        /// <param name="addCurrentInterfaceLink">
        /// Indicates if a CurrentInterfaceLink should be added to the new created root or not. True if it should be added, false otherwise.
        /// </param>
        public ICoreObject CreateRoot(IStorageManager storageManager, InterfacePartKind kind = InterfacePartKind.Undefined, bool addCurrentInterfaceLink = true)
        {
            // The declaration's core object is where the current-interface link lives, and it is
            // what the old root is read from.
            IDeclaration decl = storageManager.Declaration;
            ICoreObject declObject = decl.CoreObject;

            ICoreObject currentRoot = declObject.GetRootPart();
            // The old root and its parts are cleared only when the new root is to become the
            // current interface. With addCurrentInterfaceLink false, the old storage stays in
            // place and the new root is left unlinked.
            if (currentRoot != null && addCurrentInterfaceLink)
            {
                // remove all parts and the root of the model
                storageManager.ClearStorage(currentRoot);
            }

            // The new root is created inside the declaration's part container, using the context
            // chosen by BuildRootCreateParams.
            ICoreObject root = XmlPartUtility.GetPartContainer(decl);
            ICreateParams mr = BuildRootCreateParams(decl, kind);
            currentRoot = InterfaceVersionRootData.CreateInstance(root.Context, root, mr);
            if (addCurrentInterfaceLink)
            {
                // if a new root for another block type is created, the old parts that are referenced by the root must be removed as well
                declObject.AddLink(BlockInterfaceBaseData.CurrentInterface, currentRoot);
                // IDB roots, and roots built while a system library is being created, get no
                // tracking GUID and are not re-sorted into the make sequence.
                if (kind != InterfacePartKind.IDB && !BlockInterfaceContext.IsCreateSysLibActive)
                {
                    // While browsing, the tracking GUID is skipped except on classic PLCs.
                    if (!(PlcLanguages.PLInternal.GlobalContext.CurrentContext == PlcLanguages.PLInternal.OperationContext.Browsing && !decl.IsClassicPLC))
                    {
                        TrackingGuidManager.InitTrackingGuid(currentRoot.GetRootData());
                    }

                    XmlPartUtility.ResortIntoMakeSequenceWhenTRefResolved(decl, currentRoot);
                }
            }
            return currentRoot;
        }

        /// <summary>
        /// The source root is locked first so it stays fixed while the IDB copies from it.
        /// CreateRoot then clears the IDB's previous storage and makes the new root its current
        /// interface.
        /// </summary>
        public void CreateIDBRoot(IStorageManager manager, ICoreObject sourceRoot, ICoreObject sourceBlock = null)
        {
            // lock source root
            VersionElementWorkflowHandler.Instance.LockVersionElement(sourceRoot, sourceBlock, false);

            ICoreObject root = CreateRoot(manager, InterfacePartKind.IDB);
            // The UsedParts link ties the IDB root to the interface it was made from, before the
            // context is copied across.
            root.AddLink(InterfaceVersionRootData.UsedParts, sourceRoot);

            StorageUpdater.Instance.CopyContextToIDB(manager, sourceRoot, root, false);
        }

        public IXmlPartRoot CreateSections(IStorageManager storageManager, ICoreObject sourcePart)
        {
            // Builds the in-memory root and registers it with the storage manager. The sections
            // below are added to it as lines.
            IXmlPartRoot rootPart = CreateRoot(storageManager, sourcePart);
            // Counts the sub-part slot of each section in the order added. For example, an FB ends
            // with Input 0, Output 1, InOut 2, Static 3, Temp 4 and, outside system-library
            // creation, Constant 5.
            int subPartIndex = 0;

            IDeclaration decl = storageManager.Declaration;
            BlockClass blockType = decl.BlockType;

            switch (blockType)
            {
                case BlockClass.FB:
                case BlockClass.FC:
                    CreateSectionsUpToStatic(rootPart, ref subPartIndex);
                    AddSection(rootPart, Section.Temp, ref subPartIndex, 6u, false); // Temp
                    break;
                case BlockClass.SFC:
                    CreateSectionsUpToStatic(rootPart, ref subPartIndex);
                    break;
                case BlockClass.SFB:
                    // SFB is the only case that asks AddSection for a real part object, created
                    // for its Temp section at slot 0.
                    AddSection(rootPart, Section.Temp, ref subPartIndex, 6u, true); // Temp
                    AddSection(rootPart, Section.Constant, ref subPartIndex, 8u);
                    break;
                case BlockClass.InstanceDataBlock: // the class every data block's logic reports
                    // A data block's sections depend on its family: Global gets Input to Static,
                    // Closed, Q and QI get none, and any other family throws.
                    switch (decl.BlockTypeFamily)
                    {
                        case BlockTypeFamily.Closed:
                        case BlockTypeFamily.Q:
                        case BlockTypeFamily.QI:
                            // nothing to do
                            break;
                        case BlockTypeFamily.Global:
                            CreateSectionsUpToStatic(rootPart, ref subPartIndex);
                            break;
                        default:
                            throw new System.InvalidOperationException("Don't know how to handle IDB of" + decl.DatablockType.ToString());
                    }
                    break;
                case BlockClass.OB:
                case BlockClass.DCB:
                case BlockClass.DCI:
                    CreateSectionsUpToInOut(rootPart, ref subPartIndex);
                    AddSection(rootPart, Section.Temp, ref subPartIndex, 6u, false); // Temp
                    AddSection(rootPart, Section.Return, ref subPartIndex, 7u, false); // Return
                    break;
                case BlockClass.POU:
                    AddSection(rootPart, Section.Static, ref subPartIndex, 5u, false); // Static
                    AddSection(rootPart, Section.Constant, ref subPartIndex, 8u, false); // Constant
                    break;
                // These classes return before the Constant step and keep a root with no section
                // lines.
                case BlockClass.APP:
                case BlockClass.EIN:
                case BlockClass.D:
                    // only temporary objects (return value or udt)
                    return rootPart;
                default:
                    throw new System.InvalidOperationException("Unsupported BlockType: " + decl.BlockType.ToString());
            }

            // The FB and OB Constant section is appended last, after Temp (and Return for OB).
            // This keeps Constant in the highest slot.
            if (!BlockInterfaceContext.IsCreateSysLibActive
                && (blockType == BlockClass.FB || blockType == BlockClass.OB))
            {
                AddSection(rootPart, Section.Constant, ref subPartIndex, 8u); // Constant
            }

            return rootPart;
        }

        public ICoreObject CreatePart(IStorageManager manager, Section section, bool noCopy = false)
        {
            return CreatePart(manager, XmlPartUtility.GetKind(section), noCopy, null/*name*/);
        }

        /// <summary>
        /// Parent must already exist. Manager: If it has a source object, that one will be used.
        /// </summary>
        public ICoreObject CreatePart(IStorageManager manager, InterfacePartKind kind, bool noCopy = false, string name = null)
        {
            // By default the part hangs next to the storage manager's real root object. The new
            // part is created under that object's parent, so the two are siblings.
            ICoreObject parent = manager.RealRootObject;
            // With no name given, one is derived from the parent. For example, a parent named
            // "X:17" and kind FC give "BI:FC:17#".
            if (name.IsEmpty())
            {
                // noCopy parts are temporary, so the manager may skip making a new root version.
                // Otherwise a parent without a target is swapped for a free version element,
                // except during system-library creation or project conversion.
                if (noCopy)
                {
                    manager.MaySkipNewRootVersion();
                }
                else if (!BlockInterfaceContext.IsCreateSysLibActive
                    && !BlockInterfaceContext.IsProjectConvertActive
                    && parent.GetTarget() == null)
                {
                    parent = VersionElementWorkflowHandler.Instance.GetFreeVersionElement(manager, null, false);
                }
                name = parent.GetName();
                name = "BI:" + kind
                    + name.Substring(name.IndexOf(':')) // this brings us to the numeric part, which is valid for both Parts and Roots
                    + "#"; // uses '#' for distinguishing between a Part and a Root connected to the same parent
            }
            else if (name.LastIndexOf('#') < name.Length - 10)
            {
                name = name + "#";
            }

            ICreateParams mr = BuildCreateParams(kind, noCopy);
            // The ICoreAttributes key is safe to add, because BuildCreateParams only fills the
            // IInterfacePartData entry.
            mr.Initializer.Add(typeof(Automation.ObjectFrame.ICoreAttributes), new PEDictionary<string, object>
                                                                                {
                                                                                    { "Name", name }
                                                                                });
            ICoreObject newPart = InterfacePartData.CreateInstance(parent.Context, parent.GetParent(), mr);
            return newPart;
        }

        public ICoreObject CreateExtensionPart(IStorageManager manager, InterfacePartKind kind, bool noCopy = false)
        {
            // Every kind other than ExtensionPart goes through the normal part path and its
            // naming.
            if (kind != InterfacePartKind.ExtensionPart)
                return CreatePart(manager, kind, noCopy);

            // An extension part carries only its kind. It has no counter or offset info and is
            // created directly under the block, not beside the root.
            CreateParams mr = new CreateParams()
                {
                    Initializer = new PEDictionary<Type, PEDictionary<string, object>>()
                    {
                        { typeof(IInterfacePartData),
                            new PEDictionary<string, object>()
                            {
                                { "Kind", kind }
                            }
                        }
                    }
                };
            ICoreObject parent = manager.Block;
            ICoreObject newPart = InterfaceCommentsPartData.CreateInstance(parent.Context, parent, mr);
            return newPart;
        }

        public ICoreObject CreateCrippledLibRootPart(IStorageManager context, InterfacePartKind kind, LibBlockRef libRef)
        {
            // FC is always used for the create params here. The kind argument only chooses between
            // the CFC and BRIVOBEX library contexts.
            ICreateParams mr = BuildCreateParams(InterfacePartKind.FC);
            // The name joins the library part name, version and version GUID with '/' after a
            // fixed prefix, so each library version gets its own root name.
            mr.Initializer.Add(typeof(Automation.ObjectFrame.ICoreAttributes), new PEDictionary<string, object>
                                                                                {
                                                                                    { "Name", "uBIVE:" + libRef.PartName + "/" + libRef.Version + "/" + libRef.VersionGuid.ToString() }, // do not localize
                                                                                    { "Version", "1" },
                                                                                });
            // FB selects the CFC library context and every other kind selects the Brivobex one.
            // Both are marked make-reusable, and classic PLCs also get the reuse flag added below.
            InterfaceContext m_context = (kind == InterfacePartKind.FB ? InterfaceContext.CFCLib : InterfaceContext.BrivobexLib)
                                       | InterfaceContext.IsMakeReusable
                                       ;
            if (context.Declaration.IsClassicPLC)
            {
                m_context = m_context | InterfaceContext.IsOarReuse;
            }

            mr.Initializer.Add(typeof(Model.Structures.IInterfaceVersionData),
                               new PEDictionary<string, object>
                               {
                                   {"Context", m_context}
                               });

            mr.Initializer.Add(typeof(IInterfaceLibraryData),
                               new PEDictionary<string, object>
                                   {
                                       {"PartTypeId", (Guid)libRef.InstrTypeGuid},
                                       {"VersionId", (Guid)libRef.VersionGuid},
                                       {"PartName", libRef.PartName},
                                       {"Version", libRef.Version},
                                       {"Compiler", libRef.CompilerSwitch},
                                       {"Flags", InterfaceLibraryFlag.IsFakeRoot}
                                   });

            ICoreObject root = XmlPartUtility.GetPartContainer(context.Declaration);
            ICoreObject rootPart = InterfaceVersionRootData.CreateInstance(root.Context, root, mr);
            // The root gets a fixed payload instead of section lines and is marked constant, so it
            // is never filled like a normal root.
            rootPart.GetAttributeSet<IInterfacePartData>().Payload = new Automation.ObjectFrame.CoreXmlBlob("<Root MFlags='0x0000000B'/>");
            rootPart.GetCoreAttributes().IsConstant = true;

            return rootPart;
        }
        #endregion

        #region Helper function

        /// <summary>
        /// Builds the parameters for a version root: the part kind, the root name from the
        /// version-element handler, and version data with context, project version and block
        /// runtime id.
        /// </summary>
        private ICreateParams BuildRootCreateParams(IDeclaration decl, InterfacePartKind kind)
        {
            InterfaceContext m_context = InterfaceContext.Undefined;

            // IDB roots keep an Undefined context and the IDB kind. Every other kind takes its
            // context from the declaration and pushes that context back into it first.
            if (kind != InterfacePartKind.IDB)
            {
                m_context = ModelHelper.GetContext(decl, false);
                decl.InitFromContext(m_context, true);

                // An unspecified kind is resolved from the context's block type. FC and SFC give
                // FC, the two SFB contexts give SFB, OT gives OT, and anything else stays FB.
                if (kind == InterfacePartKind.Undefined)
                {
                    kind = InterfacePartKind.FB;
                    switch (m_context.GetBlockType())
                    {
                        case InterfaceContext.FC:
                        case InterfaceContext.SFC:
                            kind = InterfacePartKind.FC;
                            break;
                        case InterfaceContext.SFB_FB:
                        case InterfaceContext.SFB_FC:
                            kind = InterfacePartKind.SFB;
                            break;
                        case InterfaceContext.OT:
                            kind = InterfacePartKind.OT;
                            break;
                    }
                }
            }

            ICreateParams mr = BuildCreateParams(kind);
            mr.Initializer.Add(typeof(Automation.ObjectFrame.ICoreAttributes), new PEDictionary<string, object>
                                                                                {
                                                                                    { "Name", VersionElementWorkflowHandler.Instance.GetVersionElementName(decl, false) },
                                                                                });

            IIECPLObject bo = decl.BlockLogicObject;
            // The block runtime id is packed from the block type and number and stored as a uint.
            // It records whether a system library is being created, and its reference kind is left
            // undetermined.
            RId2 type = new RId2(bo.Blocktype, 0, (ushort)bo.Number,
                false,  // only used in block read wrapper
                BlockInterfaceContext.IsCreateSysLibActive,
                RefToKind.NotYetDetermined);

            InterfacePartVersion pV = bo.GetProjectVersion();
            PEDictionary<string, object> versionData = new PEDictionary<string, object>
                                                   {
                                                       { "Context", m_context },
                                                       { "Version", pV },
                                                       { "BlockRID", (uint)type }
                                                   };
            // SFB roots are stored without a block name.
            if (decl.BlockType != BlockClass.SFB) // optimization
            {
                var s = decl.Name;
                versionData.Add("BlockName", s);
            }
            var ns = bo.GetService<INamespaceEntity>();
            // HasNamespace is only added when the block logic reports a non-empty namespace.
            // Otherwise the attribute is absent.
            if (!string.IsNullOrEmpty(ns?.Namespace))
            {
                versionData.Add("HasNamespace", true);
            }
            mr.Initializer.Add(typeof(IInterfaceVersionData), versionData);

            return mr;
        }

        /// <summary>
        /// Builds a root.
        /// XmlPart(root) and its payload ("<Root />") will still be in memory only, ready to get their memebers
        /// </summary>
        private IXmlPartRoot CreateRoot(IStorageManager storageManager, ICoreObject sourcePart)
        {
            // Creates a fresh root wrapper around the core source part. SetRoot's return value,
            // not the wrapper created here, is what the caller works with.
            IXmlPartRoot xmlPart = (IXmlPartRoot)(object)XmlPartBase.CreateInstance(storageManager, sourcePart, null, -1, false);
            xmlPart.InitPart();
            IXmlPartRoot rootpart = storageManager.SetRoot(xmlPart);
            return rootpart;
        }

        /// <summary>
        /// Input, Output and InOut always come in this order and take the next three slots.
        /// </summary>
        private void CreateSectionsUpToInOut(IXmlPartRoot root, ref int subPartIndex)
        {
            AddSection(root, Section.Input, ref subPartIndex, 2u); // Input
            AddSection(root, Section.Output, ref subPartIndex, 3u); // Output
            AddSection(root, Section.InOut, ref subPartIndex, 4u); // In_Out
        }

        private void CreateSectionsUpToStatic(IXmlPartRoot root, ref int subPartIndex)
        {
            CreateSectionsUpToInOut(root, ref subPartIndex);
            AddSection(root, Section.Static, ref subPartIndex, 5u); // Static
        }

        /// <summary>
        /// Adds one section line at the end of the root's line collection, pointing at the current
        /// slot, then moves the counter on. An optional separate part object can be placed at that
        /// slot.
        /// </summary>
        private void AddSection(IXmlPartRoot root, Section section, ref int subPartIndex, uint internalId, bool createPartObject = false)
        {
            if (createPartObject)
            {
                ICoreObject subPart = CreatePart(root.StorageManager, section);
                root.PartCoreObject.SetPartAt(subPartIndex, subPart, false);
            }

            XmlPartLine line = new XmlPartLine(root, internalId, section, subPartIndex);
            LineCollection lines = root.LineCollection;
            lines.InsertLine(lines.Count, line);

            // A Return section gets its return-value member as soon as its line exists.
            if (section == Section.Return)
            {
                ((XmlSectionPart)(object)line.ChildrenPart).AddRetValMember();
            }

            subPartIndex++;
        }

        /// <summary>
        /// Builds the shared IInterfacePartData initializer used by parts and roots. Callers may
        /// add other attribute-set types, but not this one again.
        /// </summary>
        private ICreateParams BuildCreateParams(InterfacePartKind kind, bool noCopy = false)
        {
            // Kinds ordered at or below FC, and SFB, get no offset flags. Every later kind is
            // flagged IsOPC.
            TypeFlags tiFlags = kind <= InterfacePartKind.FC || kind == InterfacePartKind.SFB ? TypeFlags.None : TypeFlags.IsOPC;
            // The counter starts with fixed highest internal and local ids. Its member count is 6
            // for FB and 0 for every other kind.
            PEDictionary<string, object> initData = new PEDictionary<string, object>
                                                    {
                                                        { "Kind", kind },
                                                        { "Counter", new InterfaceCounter()
                                                            {
                                                                 MemberCount = (uint)(kind == InterfacePartKind.FB ? 6 : 0),
                                                                 HighestAssignedInternalId = 50u,
                                                                 HighestAssignedLocalId = 8u
                                                            }
                                                        },
                                                        { "OffsetInfo", new OffsetInfo()
                                                            {
                                                                 Flags = (uint)tiFlags
                                                            }
                                                        }
                                                  };

            if (noCopy)
            {
                // do not copy this part, because only needed temporarily, e.g. for AnS check
                initData.Add("Flags", InterfacePartFlag.IgnoreSourcePart);
            }

            return new CreateParams { Initializer = new PEDictionary<Type, PEDictionary<string, object>> { { typeof(IInterfacePartData), initData } } };
        }
        #endregion
    }
}
