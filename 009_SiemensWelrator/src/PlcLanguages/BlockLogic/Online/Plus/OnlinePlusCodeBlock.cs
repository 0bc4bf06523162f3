/*
 * Mirrors a code block that lives on a connected controller, filled from block objects the online
 * block service reads from the device. Read connects, reads an OmspBlock and runs UpdateInstance
 * inside the online command invoker. UpdateInstance calls ApplyIdentESData for initializers and
 * timestamps, then ApplyOmsPlusData, which loads the binary artifacts and keeps the compressed
 * body, interface, reference and comment payloads in fields. Regenerate, triggered from the
 * CompileUnits getter and both CanOpen overloads, later decompresses those fields and rebuilds the
 * interface, idents, compile units and multilingual texts. The load-relevant timestamp cache and a
 * reentrancy flag keep that rebuild from running again until the instance is reset.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Logging;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject.OnlineAccess;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.UI.OnlineHelp;
using Siemens.Automation.Umac.BL;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Blocks.DOL.Online.Plus;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Debug.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.ExportImport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IFR;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.MergeService;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Namespaces.DOLInternal;
using Siemens.Welrator.Lang.Namespaces.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus.Transform;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using OmsPlusObject = Siemens.Automation.OMSPlus.Managed.Object;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Consistency;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;
using CompileBindingCapability = Siemens.Welrator.PlcLanguages.Toolbox.Tia.Binding.BindingOptions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus
{
    /// <summary>
    /// Online block object whose content comes from the device. Structural children are only
    /// rebuilt on demand through Regenerate, and device data is written only through UpdateInstance
    /// or OnCreate.
    /// </summary>
    internal sealed class OnlinePlusCodeBlock : CodeBlockBase, IOnlinePlusCodeBlock, ICodeBlock, IBlock, IBlockBase, IIECPLObject, IBusinessLogicObject, ITargetInfoProvider, ILanguageServiceProvider, IExpandoAttributeAccess, IOnlineBlock, IOnlinePlusBlockInternal, IPropertyContainerExtender, IPropertyContainerForwarder, IServiceProvider
    {
        /// <summary>
        /// Both lengths stay -1 until ApplyOmsPlusData copies them from an uploaded block that
        /// carries an interface description. GetWorkMemoryLength and GetLoadMemoryLength return -1
        /// until then.
        /// </summary>
        private long m_WorkMemoryLength = -1L;
        private long m_LoadMemoryLength = -1L;

        /// <summary>
        /// Guards regeneration. Regenerate and CanOpen return early while IsValid holds, Set runs
        /// Internal_Regenerate, and ResetInstance calls Reset. UpdateInstance raises BlockDeleted
        /// when the cache is still invalid after an update.
        /// </summary>
        private IOnlinePlusLoadRelevantTimestampCache m_LoadRelevantTimestampCache;
        /// <summary>
        /// True only while Internal_Regenerate runs. Regeneration reads the overridden CompileUnits
        /// getter, which calls Regenerate again, so this flag makes those nested calls return true
        /// at once instead of recursing.
        /// </summary>
        private bool m_StateRegenerating;

        /// <summary>
        /// Compressed body description chunks from the upload. ReadNetworksFromIFR decompresses
        /// each one into XML text and scans it for Network elements.
        /// </summary>
        private List<byte[]> m_BodyDescriptionZip;

        /// <summary>
        /// Compressed internal reference data. IntRefData decodes it as UTF-8 text, and
        /// Regenerate_IdentManager imports it.
        /// </summary>
        private byte[] m_IntRefDataZip;

        /// <summary>
        /// Compressed cross-reference chunks. RegenerateXrefInfos drops chunks that decompress to
        /// nothing and decodes the rest.
        /// </summary>
        private List<byte[]> m_XrefInfoZip;

        /// <summary>
        /// Block comment texts keyed by locale id. Key 0 stands for the current culture in
        /// RegenerateBlockCommentsAndTitles.
        /// </summary>
        private Dictionary<int, string> m_BlockComments;

        /// <summary>
        /// Block title texts, keyed the same way as m_BlockComments.
        /// </summary>
        private Dictionary<int, string> m_BlockTitles;

        /// <summary>
        /// Compressed network title chunks. Chunks that decompress to zero bytes are skipped.
        /// </summary>
        private List<byte[]> m_NetworkTitlesZip;

        /// <summary>
        /// Compressed network comment chunks, filtered the same way as the titles.
        /// </summary>
        private List<byte[]> m_NetworkCommentsZip;

        /// <summary>
        /// Compressed line comment chunks. All of them feed the element comments, but only the
        /// first one goes to the interface.
        /// </summary>
        private List<byte[]> m_LineCommentsZip;

        /// <summary>
        /// Compressed interface description. It is decompressed on each read of
        /// InterfaceDescription.
        /// </summary>
        private byte[] m_InterfaceDescriptionZip;

        /// <summary>
        /// Records that OnlineObjectDeletedEvent may be subscribed on the core object, so the
        /// remove accessor knows to unsubscribe.
        /// </summary>
        private bool m_RegisteredForObjectDeleted;

        /// <summary>
        /// Cached loadable binary. GetOrCreateLoadableBinary replaces it when it is missing or
        /// invalid, and the LoadableBinary getter clears it when a re-read fails.
        /// </summary>
        private PlusLoadableBinary m_PlusLoadableBinary;

        private IFRManagerOnline m_IFRManager;

        /// <summary>
        /// Created on first use and bound to BlockWorkingContext. All decompression of the stored
        /// payloads goes through this one instance.
        /// </summary>
        private IFRManagerOnline IFRManager => m_IFRManager ?? (m_IFRManager = new IFRManagerOnline(BlockWorkingContext));

        /// <summary>
        /// Decompresses on every access. Nothing is cached, so repeated reads repeat the work.
        /// </summary>
        private byte[] InterfaceDescription => IFRManager.UncompressByteArray(DictTypes.InterfaceDescription, m_InterfaceDescriptionZip);

        /// <summary>
        /// Decompressed bytes are decoded as UTF-8. Regenerate_IdentManager checks for a missing or
        /// empty zip before reading this.
        /// </summary>
        private string IntRefData =>
                    Encoding.UTF8.GetString(IFRManager.UncompressByteArray(DictTypes.UDM_INTREFDATA, m_IntRefDataZip));

        /// <summary>
        /// Only the first line-comment chunk is used here. An empty list yields an empty string.
        /// </summary>
        private string LineComments => m_LineCommentsZip.Count == 0 ? string.Empty : Encoding.UTF8.GetString(IFRManager.UncompressByteArray(DictTypes.UDM_LINECOMMENT, m_LineCommentsZip[0]));

        /// <summary>
        /// Attribute set holding the compare state. Read and OnCreate reset it to NotChecked.
        /// </summary>
        private IOnlineObjectData OnlineObjectData => CoreObject.GetAttributeSet<IOnlineObjectData>();

        /// <summary>
        /// Rebuilds network titles, network comments and element comments from decoded text chunks
        /// onto the compile units.
        /// </summary>
        private readonly IMultilanguageCommentsRegenerator m_CommentsRegenerator;

        /// <summary>
        /// Creates the timestamp cache around this instance and a comments regenerator bound to the
        /// core object's context. No device data is read here.
        /// </summary>
        public OnlinePlusCodeBlock(ICoreObject coreObject, int serviceCookie)
            : base(coreObject, serviceCookie, true)
        {
            m_LoadRelevantTimestampCache = new OnlinePlusLoadRelevantTimestampCache(this);
            m_CommentsRegenerator = new MultilanguageCommentsRegenerator(coreObject.Context);
        }

        /// <summary>
        /// Extends the base expando set with header attributes and two typed ones: Checksum, an int
        /// defaulting to 0, and PLCMemoryLocation, a string defaulting to empty.
        /// </summary>
        protected override ExpandoAttributeSet InitExpandInformation()
        {
            ExpandoAttributeSet expandoAttributes = base.InitExpandInformation();
            expandoAttributes.AddAttribute(BlockAttribute.Author);
            expandoAttributes.AddAttribute(BlockAttribute.Family);
            expandoAttributes.AddAttribute(BlockAttribute.HeaderName);
            expandoAttributes.AddAttribute(BlockAttribute.Version);
            expandoAttributes.AddAttribute(BlockAttribute.UserId);
            expandoAttributes.AddAttribute("Checksum", typeof(int), 0);
            expandoAttributes.AddAttribute("PLCMemoryLocation", typeof(string), string.Empty);
            expandoAttributes.AddAttribute(BlockAttribute.ParameterPassing);
            return expandoAttributes;
        }

        #region Regeneration

        /// <summary>
        /// Rebuilds the compile unit shells, without source, from the parsed networks. It walks
        /// positions from MinPosition to MaxPosition, skips gaps and appends each unit, so
        /// positions 1, 2 and 4 produce three units in that order. It returns false when a builder
        /// yields no unit or the insert is refused. A null network set leaves an empty collection
        /// and returns true.
        /// </summary>
        private bool Regenerate_CompileUnits(NetworksFromIFR networksFromIFR)
        {
            // base.CompileUnits is used so that clearing the collection does not trigger another
            // Regenerate through the overriding getter.
            base.CompileUnits?.DeleteAll();

            if (networksFromIFR != null)
            {
                for (int position = networksFromIFR.MinPosition; position <= networksFromIFR.MaxPosition; position++)
                {
                    if (!networksFromIFR.TryGetNetwork(position, out NetworkFromIFR network))
                    {
                        continue;
                    }

                    int refId = network.RefId;
                    // The XML import builder is keyed by the network's RefId, which
                    // Regenerate_CompileUnitsSource later uses to find the same unit again.
                    var compileUnit = (OnlineCompileUnit)((CompileUnitCollection)CompileUnits).GetBuilderForXmlImport(refId)
                        .SetProgrammingContext(network.Context)
                        .SetLanguage(network.ProgrammingLanguage)
                        .Instance;
                    if (compileUnit == null)
                    {
                        return false;
                    }

                    // Each unit gets the block's protection and password, so a protected block has
                    // no unprotected units.
                    if (CoreAttributes.Protection != ProtectionMode.Unprotected)
                    {
                        InternalUtilities.SetProtection(compileUnit.CoreObject, CoreAttributes.Protection, CoreAttributes.Password);
                    }

                    // Inserting at Count appends. A unit that could not be inserted is disposed
                    // before the failure is reported.
                    if (!CompileUnits.InsertCompileUnitAt(CompileUnits.Count, compileUnit))
                    {
                        compileUnit.Dispose();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Second pass, run after the units exist and comments are applied. It hands each network's
        /// source XML, its debug XML and the merged idents to the unit's compiler, found by RefId.
        /// It stops at the first SetIFR that fails.
        /// </summary>
        private bool Regenerate_CompileUnitsSource(IList<OperandUpdateInfo> mergedIdents, NetworksFromIFR networksFromIFR)
        {
            if (networksFromIFR != null)
            {
                for (int position = networksFromIFR.MinPosition; position <= networksFromIFR.MaxPosition; position++)
                {
                    if (networksFromIFR.TryGetNetwork(position, out NetworkFromIFR network) &&
                        !((IIFRManager)CompileUnits.GetCompileUnit(network.RefId).GetUnitCompiler()).SetIFR(network.Xml, network.DebugInfoXml, mergedIdents))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fills networksFromIFR from every body description chunk and returns false only when a
        /// network's source form does not match the block's protection. It throws on a null
        /// argument. Missing or empty body data counts as success with no networks.
        /// </summary>
        private bool ReadNetworksFromIFR(NetworksFromIFR networksFromIFR)
        {
            if (networksFromIFR == null)
            {
                throw new ArgumentNullException(nameof(networksFromIFR));
            }

            if (m_BodyDescriptionZip == null || m_BodyDescriptionZip.Count == 0)
            {
                return true;
            }

            XmlReaderSettings settings = SecureXmlExtensions.CreateStandardXmlReaderSettings();
            // Character checking is off, so characters outside the XML character range do not
            // abort parsing of uploaded text.
            settings.CheckCharacters = false;

            // Each chunk is parsed on its own. lastPosition restarts at 0 per chunk, but positions
            // already taken by earlier chunks are still avoided through ContainsNetwork.
            foreach (byte[] bodyDescriptionZip in m_BodyDescriptionZip)
            {
                string bodyDescription = Encoding.UTF8.GetString(IFRManager.UncompressByteArray(DictTypes.UDM_BODYDESCRIPTION, bodyDescriptionZip));
                XmlReader reader = XmlReader.Create(new StringReader(bodyDescription), settings);
                int lastPosition = 0;

                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element || reader.Name != "Network")
                    {
                        continue;
                    }

                    // A missing or empty NetPos becomes position 0, which the renumbering step
                    // below replaces with a free position.
                    string netPos = reader.GetAttribute("NetPos");
                    var network = new NetworkFromIFR
                    {
                        ProgrammingLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), reader.GetAttribute("Lang")),
                        Context = reader.GetAttribute("ProgrammingContext"),
                        Mnemonic = (Mnemonic)Enum.Parse(typeof(Mnemonic), reader.GetAttribute("Mnemonic")),
                        RefId = Convert.ToInt32(reader.GetAttribute("RefID")),
                        Position = string.IsNullOrEmpty(netPos) ? 0 : Convert.ToInt32(netPos),
                        Xml = null,
                        DebugInfoXml = null
                    };

                    // ReadSubtree limits the inner loop to the current Network element, so the
                    // outer reader continues after it.
                    XmlReader subtree = reader.ReadSubtree();
                    bool alreadyPositioned = false;
                    // ReadOuterXml already moves the reader to the next node. alreadyPositioned
                    // skips one Read so that node is not passed over.
                    while (alreadyPositioned || subtree.Read())
                    {
                        alreadyPositioned = false;
                        if (subtree.NodeType == XmlNodeType.Element)
                        {
                            switch (subtree.Name)
                            {
                                case "FlgNet":
                                case "Effect":
                                case "Statements":
                                case "RootStatements":
                                case "GraphStructure":
                                case "BRIVOBEXSource":
                                case "Actions":
                                case "CauseGroups":
                                case "EffectGroups":
                                case "Cause":
                                    // Plain source elements are accepted only for unprotected
                                    // blocks. A protected block carrying plain source fails the
                                    // whole read.
                                    if (CoreAttributes.Protection != ProtectionMode.Unprotected)
                                    {
                                        return false;
                                    }
                                    network.Xml = subtree.ReadOuterXml();
                                    alreadyPositioned = true;
                                    break;
                                // AddInfos is taken regardless of protection. A later source
                                // element in the same network replaces it in Xml.
                                case "AddInfos":
                                    network.Xml = subtree.ReadOuterXml();
                                    alreadyPositioned = true;
                                    break;
                                // Encrypted data must belong to a protected block. An XML
                                // declaration is prefixed before the element text.
                                case "EncryptedData":
                                    if (CoreAttributes.Protection == ProtectionMode.Unprotected)
                                    {
                                        return false;
                                    }
                                    network.Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
                                    network.Xml += subtree.ReadOuterXml();
                                    alreadyPositioned = true;
                                    break;
                                case "DebugInfo":
                                case "UnitDebugInfo":
                                    network.DebugInfoXml = subtree.ReadOuterXml();
                                    alreadyPositioned = true;
                                    break;
                            }
                        }

                        // Reading stops once both the source and the debug XML are found. Any
                        // further content of that Network element is ignored.
                        if (!string.IsNullOrEmpty(network.Xml) && !string.IsNullOrEmpty(network.DebugInfoXml))
                        {
                            break;
                        }
                    }

                    // Position 0 or a duplicate is replaced by the next free number above
                    // lastPosition. Example: NetPos values 1, none and 1 give positions 1, 2 and
                    // 3. The second network tries 1, which is taken, then gets 2. The third
                    // continues from 2 and gets 3.
                    if (network.Position == 0 || networksFromIFR.ContainsNetwork(network.Position))
                    {
                        do
                        {
                            network.Position = ++lastPosition;
                        }
                        while (networksFromIFR.ContainsNetwork(network.Position));
                    }

                    networksFromIFR.AddNetworkFromIFR(network);
                }
            }

            return true;
        }

        /// <summary>
        /// Imports the uploaded idents and returns the merged ones through mergedIdents, which is
        /// an empty list rather than null when there is no data. It fails only when the ident
        /// manager offers no XML export/import.
        /// </summary>
        private bool Regenerate_IdentManager(out IList<OperandUpdateInfo> mergedIdents)
        {
            mergedIdents = new List<OperandUpdateInfo>();
            if (m_IntRefDataZip == null || m_IntRefDataZip.Length == 0)
            {
                return true;
            }

            string intRefData = IntRefData;
            if (intRefData.IsEmpty())
            {
                return true;
            }

            IIdentManager identManager = IdentManager;
            IIdentManagerExportImport exportImport = IdentManager.XmlExportImport;
            if (exportImport == null)
            {
                return false;
            }

            // ImportExportFlags.OnlineUpload selects the upload variant of the import. The merged
            // idents it returns later feed the cross-references and the compile unit sources.
            exportImport.GetIdentsForXmlOnline(intRefData, out mergedIdents, ImportExportFlags.OnlineUpload);
            // Runs after the import, so the instructions it scans include the ones just uploaded.
            ResolveSfxInstructions(identManager);
            return true;
        }

        /// <summary>
        /// Scans every instruction ident, excluding derived types per the false argument, and pulls
        /// the library parts that system implementations need into the project. A null manager does
        /// nothing.
        /// </summary>
        private void ResolveSfxInstructions(IIdentManager identManager)
        {
            if (identManager == null)
            {
                return;
            }

            IEnumerable<IIdent> instructions = identManager.GetIdentsByType(typeof(IInstruction), false, IdentSearchMode.Default);
            VELVOTROLibraryService libraryService = PLCLibraryService;
            foreach (IInstruction instruction in instructions)
            {
                if (instruction != null)
                {
                    CopySfxPartsToProject(instruction, libraryService, ControllerTarget);
                }
            }
        }

        /// <summary>
        /// For each cross-reference location of an instruction whose implementation is Sfb or Sfc,
        /// it looks up the system library element by "VGUID:" plus the instruction's VersionId and
        /// copies it into the target. The lookup and copy repeat for every matching location. A
        /// missing usage or an element not found is skipped.
        /// </summary>
        private static void CopySfxPartsToProject(IInstruction instructionIdent, VELVOTROLibraryService libraryService, ICoreObject target)
        {
            foreach (CrossRefLocation location in instructionIdent.Locations)
            {
                IInstructionImplementationDetails details = instructionIdent.GetInstructionUsageForLocation(location.NetId, location.UId)?.InstructionImplementation.GetImplementationDetails();
                if (details != null &&
                    (details.Implementation == TypeOfInstructionImplementation.Sfb || details.Implementation == TypeOfInstructionImplementation.Sfc))
                {
                    VELVOTROLibraryElement libraryElement = libraryService.FindPlcLibraryElement("VGUID:" + instructionIdent.VersionId, target, LibraryElementNamespace.System);
                    if (libraryElement != null)
                    {
                        libraryService.CopyPlcLibraryObjectToProject(libraryElement, target, false);
                    }
                }
            }
        }

        /// <summary>
        /// Applies block titles or comments per culture. Key 0 maps to the current culture. Other
        /// keys build a CultureInfo, which throws for an unknown locale id, and register it with
        /// the project. Entries whose culture cannot be added are skipped.
        /// </summary>
        private void RegenerateBlockCommentsAndTitles(Dictionary<int, string> blockTitlesOrComments, bool isTitle)
        {
            foreach (KeyValuePair<int, string> entry in blockTitlesOrComments)
            {
                CultureInfo culture;
                int lcid = entry.Key;
                if (lcid == 0)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                else
                {
                    culture = new CultureInfo(lcid);
                    if (CommentUtilities.AddCulture(CoreObject.Context, culture) == null)
                    {
                        continue;
                    }
                }

                string text = entry.Value;
                if (isTitle)
                {
                    Header.SetTitle(text, culture);
                }
                else
                {
                    Header.SetComment(text, culture);
                }
            }
        }

        /// <summary>
        /// Decompresses the cross-reference chunks, drops null or empty results, decodes them as
        /// UTF-8 and deserializes them together with the merged idents. Nothing happens when the
        /// list is null or empty.
        /// </summary>
        private void RegenerateXrefInfos(IList<OperandUpdateInfo> mergedBlockIdents)
        {
            if (m_XrefInfoZip != null && m_XrefInfoZip.Count > 0)
            {
                IEnumerable<string> xrefInfos = m_XrefInfoZip
                    .Select(xrefInfoZip => IFRManager.UncompressByteArray(DictTypes.UDM_XREFINFO, xrefInfoZip))
                    .Where(xrefInfo => xrefInfo != null && xrefInfo.Length != 0)
                    .Select(xrefInfo => Encoding.UTF8.GetString(xrefInfo));
                IfrBlockExtensionDataSupport.Deserialize(this, xrefInfos.ToList(), mergedBlockIdents);
            }
        }

        /// <summary>
        /// Decodes the non-empty network comment chunks and hands them to the regenerator, with
        /// false selecting comments. This needs the compile units that already exist.
        /// </summary>
        private void RegenerateMultilanguageComments()
        {
            if (m_NetworkCommentsZip.Count == 0)
            {
                return;
            }

            List<string> networkComments = m_NetworkCommentsZip
                .Select(networkCommentsZip => IFRManager.UncompressByteArray(DictTypes.UDM_NETWORKCOMMENT, networkCommentsZip))
                .Where(networkComment => networkComment.Length != 0)
                .Select(networkComment => Encoding.UTF8.GetString(networkComment))
                .ToList();
            m_CommentsRegenerator.RegenerateNetworkCommentsAndTitles(networkComments, CompileUnits, false);
        }

        /// <summary>
        /// Same as RegenerateMultilanguageComments, but for network titles, with true selecting
        /// titles.
        /// </summary>
        private void RegenerateMultilanguageTitles()
        {
            if (m_NetworkTitlesZip.Count == 0)
            {
                return;
            }

            List<string> networkTitles = m_NetworkTitlesZip
                .Select(networkTitlesZip => IFRManager.UncompressByteArray(DictTypes.UDM_NETWORKTITLE, networkTitlesZip))
                .Where(networkTitle => networkTitle.Length != 0)
                .Select(networkTitle => Encoding.UTF8.GetString(networkTitle))
                .ToList();
            m_CommentsRegenerator.RegenerateNetworkCommentsAndTitles(networkTitles, CompileUnits, true);
        }

        /// <summary>
        /// Element comments are taken from every line comment chunk, not only the first one the
        /// interface uses, and applied to the compile units.
        /// </summary>
        private void RegenerateMultilanguageElementComments()
        {
            if (m_LineCommentsZip.Count == 0)
            {
                return;
            }

            List<string> lineComments = m_LineCommentsZip
                .Select(lineCommentZip => IFRManager.UncompressByteArray(DictTypes.UDM_LINECOMMENT, lineCommentZip))
                .Where(lineComment => lineComment.Length != 0)
                .Select(lineComment => Encoding.UTF8.GetString(lineComment))
                .ToList();
            m_CommentsRegenerator.RegenerateElementComments(lineComments, CompileUnits);
        }

        /// <summary>
        /// Rebuilds the block's structure from the stored upload data, all under an upload
        /// registration of the ident manager. The fixed order is: prune children, interface,
        /// idents, parsed networks, unit shells, block debug info, block and network texts,
        /// cross-references, unit sources, deferred upgrade. Every failing stage throws a
        /// BlockLogicException rather than returning false.
        /// </summary>
        private bool Internal_Regenerate()
        {
            IIdentManager identManager = IdentManager;
            // The cookie is disposed in the finally block, so the upload registration ends even
            // when a stage throws.
            IIdentManagerCookie cookie = identManager.Register(IdentManagerRegisterMode.Upload);
            try
            {
            base.CompileUnits?.DeleteAll();

            IList<OperandUpdateInfo> mergedIdents;
            NetworksFromIFR networksFromIFR;

            // Walks backwards because children are deleted during the loop. Loadable binaries, OB
            // events, ident containers, data bags and type references are kept, along with
            // children already deleted or being deleted.
            using (ICoreObjectCollection children = CoreObject.GetLinkedObjects(Lang.Model.Blocks.CodeBlockData.Children, GetLinkedObjectsFlags.IncludeDeletedObjects))
            {
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    ICoreObject child = children[i];
                    if (!child.IsDeleted &&
                        !child.IsDeleting &&
                        !child.GetObjectType().IsTypeOf(LoadablePlusCodeBlockData.FullName) &&
                        !child.GetObjectType().IsTypeOf(OrganizationBlockEventData.FullName) &&
                        !child.IsTypeOf(IdentContainerData.FullName) &&
                        !child.GetObjectType().IsTypeOf(StandardCodeBlockDataBagData.FullName) &&
                        !child.IsTRef)
                    {
                        child.Delete();
                    }
                }
            }

            identManager.PrepareIdentManagerForUpload();

            // The interface is rebuilt first from the decompressed description and the first line
            // comment chunk, before the idents and networks that refer to it.
            if (!((IBlockInterfaceOnline)BlockInterface).RegenerateFromIFR(InterfaceDescription, LineComments))
            {
                throw new BlockLogicException("Regeneration of ONLINE block instance failed (Interface description)!");
            }

            if (!Regenerate_IdentManager(out mergedIdents))
            {
                throw new BlockLogicException("Regeneration of ONLINE block instance failed (Idents)!");
            }

            // Protected blocks with merged idents are rejected before any network is read.
            if (CoreAttributes.Protection != ProtectionMode.Unprotected && mergedIdents.Count > 0)
            {
                throw new BlockLogicException("This KHP block has merged idents. Since the source of KHP blocks is encripted the merged ident information can not be applied.");
            }

            networksFromIFR = new NetworksFromIFR();
            if (!ReadNetworksFromIFR(networksFromIFR))
            {
                throw new BlockLogicException("Can't read networks from IFR.");
            }

            if (!Regenerate_CompileUnits(networksFromIFR))
            {
                throw new BlockLogicException("Regeneration of ONLINE block instance failed (Compile units)!");
            }

            // Debug information comes from the cached loadable binary. Regenerate has made sure
            // that binary is valid, reading it from the device if needed.
            CoreXmlBlob debugInformation = m_PlusLoadableBinary.BlockDebugInformation;
            IDebugInfoFactoryCreator debugInfoFactoryCreator = BlockWorkingContext.DlcResolver.Get<IDebugInfoFactoryCreator>();
            IDebugInfoMemento debugInfoMemento = BlockWorkingContext.DlcResolver.Get<IDebugInfoMemento>();
            debugInfoMemento.DebugInfo = debugInformation;
            // Only debug info with no external header and at least one byte is parsed as XML and
            // passed to SetIFR.
            if (!debugInfoFactoryCreator.IsExternalDebugInfoHeader(debugInfoMemento) && debugInformation != null && debugInformation.Length > 0L)
            {
                XmlReader debugInfoReader = debugInformation.GetXmlReader();
                debugInfoReader.MoveToContent();
                SetIFR(debugInfoReader.ReadOuterXml());
            }

            // Block comments and titles were already applied during upload and are applied again
            // here. The network texts need the unit shells created above.
            RegenerateBlockCommentsAndTitles(m_BlockComments, false);
            RegenerateBlockCommentsAndTitles(m_BlockTitles, true);
            RegenerateXrefInfos(mergedIdents);
            RegenerateMultilanguageTitles();
            RegenerateMultilanguageComments();
            RegenerateMultilanguageElementComments();

            // Sources are set last, after comments and cross-references, using the same parsed
            // network set as the shells.
            if (!Regenerate_CompileUnitsSource(mergedIdents, networksFromIFR))
            {
                throw new BlockLogicException("Regeneration of the compile unit source did not work! (Compile unit XML, debug information XML of compile unit)");
            }

            OnlineUpgradeService.RunDeferredUpgrade(this);
            }
            finally
            {
                ((IDisposable)cookie).Dispose();
            }
            // Runs only when no stage threw. The DoNotChange state stops the LoadableBinary getter
            // from reading the device again.
            Flush();
            CurrentChangeState = ChangeState.DoNotChange;
            return true;
        }

        #endregion

        #region IOnlinePlusCodeBlock

        IPlusOBData IOnlinePlusCodeBlock.OBData => OBInfoData;

        /// <summary>
        /// Returns true at once when called during a regeneration or when the timestamp cache is
        /// valid. Otherwise it makes sure a valid loadable binary exists, reading from the device
        /// if needed and failing when that read fails, then runs Internal_Regenerate through the
        /// cache. Everything runs in the online operation context.
        /// </summary>
        public bool Regenerate()
        {
            if(m_StateRegenerating)
            {
                return true;
            }

            using(GlobalContext.SwitchContext(OperationContext.Online))
            {
                // Reading the LoadableBinary property can itself start a device read when the
                // change state is not DoNotChange.
                IPlusLoadableBinary loadableBinary = LoadableBinary as IPlusLoadableBinary;
                if (loadableBinary == null || !loadableBinary.IsValid)
                {
                    if(((IOnlinePlusBlockInternal) this).Read(OamBlockReadFlags.None) != 0)
                        return false;
                }

                if (m_LoadRelevantTimestampCache.IsValid)
                {
                    return true;
                }

                m_StateRegenerating = true;
                bool result;
                try
                {
                    // The flag is cleared in finally, so an exception from Internal_Regenerate
                    // does not leave later calls short-circuited.
                    result = m_LoadRelevantTimestampCache.Set(Internal_Regenerate);
                }
                finally
                {
                    m_StateRegenerating = false;
                }

                return result;
            }
        }

        /// <summary>
        /// Marks the block for reload. The next LoadableBinary access re-reads the device, and
        /// DoBlockPreparationForPvc only acts in this state.
        /// </summary>
        public void Reload()
        {
            CurrentChangeState = ChangeState.Reload;
        }

        public override bool ConvertTo(ProgrammingLanguage language)
        {
            // Online blocks cannot change language. Calling this always throws.
            throw new NotSupportedException("ConvertTo is not supported for online blocks");
        }

        public override uint LocalClassicDataLength { get; set; }

        public override uint LocalTypesafeDataLength { get; set; }

        public override string SyntacticalText
        {
            get { throw new NotSupportedException("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Uses the default feedback context with no parent message.
        /// </summary>
        int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omsBlock)
        {
            return ((IOnlinePlusBlockInternal) this).UpdateInstance(omsBlock, GetDefaultFeedbackContext(), null);
        }

        /// <summary>
        /// Applies a freshly read device block to this instance. A null block returns 0 without
        /// changes. A LastModified that differs from LoadRelevantModified resets the instance. A
        /// negative IdentES result sets only the identity fields, logs an invalid-version warning
        /// and returns that result. Otherwise the device data is applied, with device timestamps
        /// used only when IdentES carried none.
        /// </summary>
        int IOnlinePlusBlockInternal.UpdateInstance(OmspBlock omsBlock, IFeedbackContext feedbackContext, IMessageCell parentMessage)
        {
            int result = 0;

            if (omsBlock == null)
                return result;

            try
            {
                // Write notifications stay suspended and timestamps locked for the whole update.
                // The finally block lifts the suspension even on early return or exception.
                SuspendWriteNotifications = true;
                using (TimeStamps.LockoutChanges())
                {
                    byte[] identES = omsBlock.IdentES;
                    bool dataContainsTimeStamps = false;

                    if (TimeStamps.LoadRelevantModified != omsBlock.LastModified)
                    {
                        // A changed device timestamp clears compile units, expando values and the
                        // cache, so the next Regenerate rebuilds everything.
                        ResetInstance();
                    }

                    LoadObject.LoadType = "PLUSBLOCK";

                    // 0-length IdentES means that there is no online data        
                    if (identES != null && identES.Length != 0)
                    {
                        result = ApplyIdentESData(omsBlock, out dataContainsTimeStamps);

                        if (result < 0)
                        {
                            Name = omsBlock.Name;
                            Number = omsBlock.Number;
                            BlockClass blockType = omsBlock.Type;
                            CoreAttributes.Subtype = blockType.ToString();
                            GeneralBlockSourceData.BlockType = blockType.ToBlockType();
                            OnlineUtilities.LogInvalidVersionWarning(feedbackContext, Name, parentMessage);
                            return result;
                        }
                    }

                    UpdateTargetConfigTypeName();

                    ApplyOmsPlusData(omsBlock, !dataContainsTimeStamps);

                    // Only EV blocks upload their event objects.
                    if (omsBlock.Type == BlockClass.EV)
                    {
                        UploadEvents(omsBlock, PLC.MDD);
                    }
                }
            }
            finally
            {
                SuspendWriteNotifications = false;
            }

            // Skipped on the early negative return. An invalid cache after a normal update raises
            // BlockDeleted for listeners.
            if(!m_LoadRelevantTimestampCache.IsValid)
            {
                FireBlockDeletedEvent();
            }

            return result;
        }

        /// <summary>
        /// Reads this block from the device and applies it. It returns -1 when the block is
        /// unsupported, when no online block service is available, or when nothing was read. Once a
        /// block was read it returns 0, whatever UpdateInstance returned.
        /// </summary>
        int IOnlinePlusBlockInternal.Read(OamBlockReadFlags oamReadFlags)
        {
            if (!this.IsSupported(false))
            {
                return -1;
            }

            IOnlineBlockService onlineBlockService = this.GetLanguageService<IOnlineBlockService>();
            if (onlineBlockService == null)
            {
                return -1;
            }

            onlineBlockService.Connect(ControllerTarget);
            var omsBlock = (OmspBlock) onlineBlockService.ReadBlock(ControllerTarget, GeneralBlockSourceData.BlockType.ToOamBlockType(), GeneralBlockSourceData.Number, oamReadFlags);
            if (omsBlock == null)
            {
                onlineBlockService.Disconnect(ControllerTarget);
                return -1;
            }

            // The update runs inside the online command invoker. The block is disconnected once
            // that call returns or throws.
            var switcher = (IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
            try
            {
                // The update runs in the command invoker. A binary is created first, and the
                // compare state is reset to NotChecked afterwards.
                switcher.Invoke(() =>
                {
                    GetOrCreateLoadableBinary();
                    ((IOnlinePlusBlockInternal) this).UpdateInstance(omsBlock);
                    OnlineObjectData.OwnCompareState = OnlineCompareState.NotChecked;
                });
            }
            finally
            {
                onlineBlockService.Disconnect(ControllerTarget);
            }
            return 0;
        }

        #endregion
        
        /// <summary>
        /// Returns null when the block can be opened and a logged message otherwise. The order is:
        /// already open, support check, invalid-version flag, connect, read, device version check,
        /// language match, then update and regenerate inside the command invoker. The connection is
        /// released on every path after a successful connect.
        /// </summary>
        public override IMessageCell CanOpen(bool readOnly)
        {
            IMessageCell errorMessage;
            if (IsOpen)
            {
                // block has been opened, so there is no need to open it again.
                return null;
            }

            // check the existence of the block
            if (!this.IsSupported(out errorMessage, true)) // not supported errors (downgrade)
            {
                return errorMessage; // error message will be already created by IsSupported though out parameter
            }
         
            IOnlineBlockService onlineBlockService = (IOnlineBlockService)(CoreObject != null ? CoreObject.GetWorkingContext() : BlockWorkingContext).DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
            if (onlineBlockService == null)
            {
                throw new BlockLogicException("Fatal: Could not load ONLINE block service");
            }

            IFeedbackContext feedbackContext = FeedbackContext ?? this.GetCommonService<IFeedbackService>(BlockWorkingContext).DefaultContext;

            bool hasOnlineVersionError = CoreObject.GetIECPLExpandoData<bool>("InvalidOnlineVersion", false);
            if (hasOnlineVersionError)
            {
                var parameters = new MessageCellParameters(null, new object[] { "'" + Name + "'" });
                return feedbackContext.Log("FeedbackBlocklogic", "BL_INVALID_ONLINE_VERSION", DisplayStrategy.DisplayNoException, parameters);
            }

            // Read-only opening asks for MaxPlusBaseProtlevel, writable opening for
            // MinPlusProtlevel.
            NeededProtectionLevel protLevel = NeededProtectionLevel.MaxPlusBaseProtlevel;
            if (!readOnly)
            {
                protLevel = NeededProtectionLevel.MinPlusProtlevel;
            }
            ConnectResult connectResult = onlineBlockService.Connect(ControllerTarget, protLevel, true);
            if (!connectResult.IsSuccess)
            {
                // When the connect result carries no message, a generic message is logged in its
                // place.
                errorMessage = connectResult.Message ?? feedbackContext.Log("140", "16662", DisplayStrategy.Display, null);
                return errorMessage;
            }

            var onlineObject = (OmspBlock) onlineBlockService.ReadBlock(ControllerTarget, Blocktype.ToOamBlockType(), Number, OamBlockReadFlags.None);
            // Missing blocks, blocks absent from the proxy and blocks without IdentES data all
            // produce BL_ONLINE_BLOCK_NOT_OPENABLE, then fall through to the common disconnect.
            if (onlineObject == null || !onlineObject.ExistsInProxy || 
                (onlineObject.IdentES == null || onlineObject.IdentES.Length == 0))
            {
                var parameters = new MessageCellParameters(null, new object[] { Name });
                errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_ONLINE_BLOCK_NOT_OPENABLE", DisplayStrategy.Display, parameters);
            }
            else
            {
                // check if block is protected by device version too old  
                var idents = new StringBuilder();
                // Appending a byte writes its decimal text, so bytes 1, 2, 3, 4 would give "1234".
                // The first four raw, still compressed bytes of IdentES are compared as text with
                // a fixed value.
                for (int i = 0; i < 4; i++)
                    idents.Append(onlineObject.IdentES[i]);
                if (idents.ToString() == "144002")
                {
                    var parameters = new MessageCellParameters(null, new object[] { "'" + onlineObject.Name + "'" });
                    errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_105BLOCK_NOT_OPENABLE", DisplayStrategy.DisplayWarning, parameters);
                    onlineBlockService.Disconnect(ControllerTarget);
                    return errorMessage;
                }               
                 
                // The offline language must match the online language
                if (GeneralBlockSourceData.BlockLanguage.ToBlockHandlingLanguage() != onlineObject.Language)
                {
                    onlineBlockService.Disconnect(ControllerTarget);
                    var parameters = new MessageCellParameters(null, new object[] { Name });
                    errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_ONLINE_BLOCK_NOT_OPENABLE", DisplayStrategy.Display, parameters);
                    return errorMessage;
                }
			    
                // And try to process
                var switcher = (IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
                // errorMessage first holds the last message from before the update. A different
                // LastMessage afterwards means UpdateInstance logged its own error, which is then
                // returned. Otherwise a generic regenerate failure is logged. On update success, a
                // compatibility version mismatch or a failed Regenerate also logs that failure.
                switcher.Invoke(() =>
                {
                    errorMessage = feedbackContext.LastMessage;

                    if (((IOnlinePlusBlockInternal) this).UpdateInstance(onlineObject) == 0)
                    {
                        errorMessage = null;
                        if (!PLC.CompatibilityVersion.Equals(CompatibilityVersion) || !Regenerate())
                        {
                            errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.Display,
                                                               new MessageCellParameters(null, new object[] { Name }));
                            return;
                        }
                    }
                    else
                    {
                        if (feedbackContext.LastMessage == null || errorMessage == feedbackContext.LastMessage)
                        {
                            errorMessage = feedbackContext.Log("FeedbackBlocklogic", "BL_REGENERATE_BLOCK_FAILED", DisplayStrategy.Display,
                                                               new MessageCellParameters(null, new object[] { Name }));
                            return;
                        }
                        errorMessage = feedbackContext.LastMessage;
                    }
                });
            }

            // Common disconnect for the not-openable path and the invoker path. The early returns
            // above disconnect on their own.
            onlineBlockService.Disconnect(ControllerTarget);

            return errorMessage;
        }

        /// <summary>
        /// Besides the base subscription, blocks in PLCSim or online proxy environments also listen
        /// for deletion of their core object and forward it as BlockDeleted.
        /// </summary>
        public override event BlockDeleted BlockDeleted
        {
            add
            {
                base.BlockDeleted += value;
                // All this is added only for OnlineObjects - notifies that block is deleted when its CoreObject is deleted
                if (PLC.Environment == TargetEnvironment.DevicePLCSim || PLC.Environment == TargetEnvironment.OnlineProxy)
                {
                    ICoreObjectEvents coreObjectEvents = CoreObject as ICoreObjectEvents;
                    if (coreObjectEvents != null)
                    {
                        coreObjectEvents.ObjectDeletedEvent += OnlineObjectDeletedEvent;
                    }
                    m_RegisteredForObjectDeleted = true;
                }
            }

            // In PLCSim or online proxy environments the flag is forced on, so the core object
            // subscription is removed there. Removing a handler that was never added does not
            // throw.
            remove
            {
                base.BlockDeleted -= value;
                // All this is added only for OnlineObjects - notifies that block is deleted when its CoreObject is deleted
                if (PLC.Environment == TargetEnvironment.DevicePLCSim || PLC.Environment == TargetEnvironment.OnlineProxy)
                {
                    m_RegisteredForObjectDeleted = true;
                }
                if (m_RegisteredForObjectDeleted)
                {
                    m_RegisteredForObjectDeleted = false;
                    ICoreObjectEvents coreObjectEvents = CoreObject as ICoreObjectEvents;
                    if (coreObjectEvents != null)
                    {
                        coreObjectEvents.ObjectDeletedEvent -= OnlineObjectDeletedEvent;
                    }
                }
            }
        }

        private void OnlineObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            FireBlockDeletedEvent();
        }

        /// <summary>
        /// Cheap open check. Derived blocks succeed without the device, SFB and SFC types throw
        /// because they should resolve from the library, and a valid cache succeeds. Otherwise it
        /// connects and regenerates inside the command invoker. A failed connect returns false.
        /// </summary>
        public override bool CanOpen()
        {
            bool canOpen = false;

            // if this is offline derived block, no need to go to the PLC
            if (CoreObject.GetLinkedObject(SWObjectData.IsDerivedFrom) != null)
            {
                return true;
            }

            // if this is TRef no need to go to the PLC
            if ((Blocktype == BlockClass.SFB) || (Blocktype == BlockClass.SFC))
            {
                throw new BlockLogicException("Referenced system function block '" + Blocktype + Number + "' not found in library!");
            }

            if (m_LoadRelevantTimestampCache.IsValid)
            {
                return true;
            }

            // check the existence of the block
            if (!this.IsSupported(false))
            {
                return false;
            }

            var service = GetLanguageService(typeof (IOnlineBlockService)) as IOnlineBlockService;
            if (service == null)
            {
                throw new BlockLogicException("Fatal: Could not load ONLINE block service");
            }

            if (service.Connect(ControllerTarget, NeededProtectionLevel.MaxPlusBaseProtlevel, true).IsSuccess)
            {
                var switcher = (IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
                switcher.Invoke(() =>
                {
                    canOpen = Regenerate();
                });
                service.Disconnect(ControllerTarget);
            }

            return canOpen;
        }

        public override long GetWorkMemoryLength()
        {
            return m_WorkMemoryLength;
        }

        public override long GetLoadMemoryLength()
        {
            return m_LoadMemoryLength;
        }

        #region IBlock

        /// <summary>
        /// A core object being deleted returns the stored collection without regenerating. A failed
        /// Regenerate returns a new empty collection, not the stored one.
        /// </summary>
        public override ICompileUnitCollection CompileUnits
        {
            get
            {
                if (CoreObject.IsDeleting || CoreObject.IsDeleted)
                {
                    return base.CompileUnits;
                }
                if (!Regenerate())
                {
                    // empty collection
                    return new CompileUnitCollection(this, false, NotificationBroker);
                }
                return base.CompileUnits;
            }
        }

        /// <summary>
        /// Any state other than DoNotChange re-reads the device on each access. A failed read drops
        /// the cached binary and returns null.
        /// </summary>
        public override IBaseLoadableBinary LoadableBinary
        {
            get
            {
                if (CurrentChangeState != ChangeState.DoNotChange)
                {
                    // Sets cached binary information
                    if (((IOnlinePlusBlockInternal) this).Read(OamBlockReadFlags.None) != 0)
                    {
                        m_PlusLoadableBinary = null;
                    }
                }
                return m_PlusLoadableBinary;
            }
        }

        /// <summary>
        /// Never triggers a read. It is false while a reload is pending, even with a cached binary.
        /// </summary>
        public override bool HasLoadableBinary
        {
            get
            {
                return m_PlusLoadableBinary != null && CurrentChangeState == ChangeState.DoNotChange;
            }
        }

        /// <summary>
        /// The second argument to PlusLoadableBinary.GetOrCreateLoadableBinary is passed as true. A
        /// valid cached binary is returned as is.
        /// </summary>
        public override IBaseLoadableBinary GetOrCreateLoadableBinary()
        {
            if (m_PlusLoadableBinary == null || !m_PlusLoadableBinary.IsValid)
            {
                m_PlusLoadableBinary = PlusLoadableBinary.GetOrCreateLoadableBinary(this, true);
            }
            return m_PlusLoadableBinary;
        }

        #endregion


        #region IBlockBase

        /// <summary>
        /// BlockLocalErrorHandling is stored in CodeBlockData. Every other attribute goes to the
        /// base.
        /// </summary>
        public override bool GetBlockAttribute(BlockAttribute attribute, bool defaultValue)
        {
            if (BlockAttribute.BlockLocalErrorHandling == attribute)
            {
                return CodeBlockData.BlockLocalErrorHandling;
            }
            return base.GetBlockAttribute(attribute, defaultValue);
        }

        public override void SetBlockAttribute(BlockAttribute attribute, bool newValue)
        {
            if (BlockAttribute.BlockLocalErrorHandling == attribute)
            {
                CodeBlockData.BlockLocalErrorHandling = newValue;
            }
            else
            {
                base.SetBlockAttribute(attribute, newValue);
            }
        }
        #endregion

        #region BlockBase
        /// <summary>
        /// Refreshes the block before comparison only when it is supported and marked for reload.
        /// It re-reads the device block, updates the instance and then reads LoadableBinary for its
        /// refresh side effect. A failed connect returns without a disconnect call.
        /// </summary>
        protected override void DoBlockPreparationForPvc()
        {
            if(!this.IsSupported(true))
            {
                return;
            }

            if(CurrentChangeState != ChangeState.Reload)
            {
                // not online-edited:
                return;
            }

            var service = GetLanguageService<IOnlineBlockService>();
            if(service == null)
            {
                return;
            }

            if(!service.Connect(ControllerTarget, NeededProtectionLevel.MaxPlusBaseProtlevel, true).IsSuccess)
            {
                return;
            }
            
            var onlineObject = (OmspBlock) service.ReadBlock(ControllerTarget, Blocktype.ToOamBlockType(), Number, OamBlockReadFlags.None);
            if (onlineObject != null)
            {
                var switcher = (IOnlineCommandInvoke)BlockWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
                switcher.Invoke(() =>
                {
                    // Update uses old timestamps for decision if LoadableBinary is still compatible.
                    ((IOnlinePlusBlockInternal) this).UpdateInstance(onlineObject);
                    // Only the getter's side effect matters. It re-reads when the change state
                    // still differs from DoNotChange.
                    var ignored = LoadableBinary;
                });
            }

            service.Disconnect(ControllerTarget);
        }
        #endregion

        public override string LibraryTypeDisplayVersion
        {
            get { return LibraryTypeHelper.GetDisplayVersionOfLinkedLibraryTypeFromExpando(CoreObject); }
        }

        public override CoreLibObjectState LibraryTypeState
        {
            get { return LibraryTypeHelper.GetStateOfLinkedLibraryTypeFromExpando(CoreObject); }
        }

        /// <summary>
        /// The open mode provider gets the ident consistency manager loaded from the working
        /// context.
        /// </summary>
        protected override OpenModeProviderBase CreateOpenModeProvider()
        {
            var identConsistencyManager = BlockWorkingContext.DlcManager.LoadByDlcId<IIdentConsistencyManager>(DlcIds.Iecpl.Frame.IdentConsistencyManager);
            return new OnlineBlockOpenModeProvider<OnlinePlusCodeBlock>(this, identConsistencyManager);
        }

        /// <summary>
        /// Clears compile units, resets expandos to their defaults and invalidates the cache, so
        /// the next Regenerate rebuilds from the stored upload data.
        /// </summary>
        private void ResetInstance()
        {
            base.CompileUnits?.DeleteAll();
            ExpandoInformation.ResetToDefaults();
            m_LoadRelevantTimestampCache.Reset();
        }

        #region IPropertyContainerExtender

        /// <summary>
        /// Null handlers and handlers already in the invocation list are ignored, so subscribing
        /// twice still gives one call.
        /// </summary>
        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add
            {
                if (value != null && (ExtenderObjectChangedHandler == null || Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0))
                {
                    ExtenderObjectChangedHandler = (EventHandler) Delegate.Combine(ExtenderObjectChangedHandler, value);
                }
            }

            remove
            {
                if (value != null)
                {
                    ExtenderObjectChangedHandler = (EventHandler) Delegate.Remove(ExtenderObjectChangedHandler, value);
                }
            }
        }

        /// <summary>
        /// Property names come straight from the shared property container.
        /// </summary>
        IList<string> IPropertyContainerExtender.Properties => ((IPropertyContainer)IecplPropertyContainer).Properties;

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                // The adapter dictionary is built before the lookup, so the first lookup also
                // creates the read-only adapters.
                InitializePropertyAdapterDictionaryIfRequired();
                return ((IPropertyContainer)IecplPropertyContainer)[name];
            }
        }
        #endregion

        #region IPropertyContainerForwarder

        /// <summary>
        /// Same duplicate-safe subscription as the extender event, but on the separate forwarder
        /// handler.
        /// </summary>
        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add
            {
                if (value != null && (ForwarderObjectChangedHandler == null || Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0))
                {
                    ForwarderObjectChangedHandler = (EventHandler) Delegate.Combine(ForwarderObjectChangedHandler, value);
                }
            }

            remove
            {
                if (value != null)
                {
                    ForwarderObjectChangedHandler = (EventHandler) Delegate.Remove(ForwarderObjectChangedHandler, value);
                }
            }
        }

        IList<string> IPropertyContainerForwarder.Properties => ((IPropertyContainer)IecplPropertyContainer).Properties;

        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get
            {
                InitializePropertyAdapterDictionaryIfRequired();
                return ((IPropertyContainer)IecplPropertyContainer)[name];
            }
        }
        #endregion
        #region IServiceProvider

        /// <summary>
        /// Delegates to Base_GetService.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return Base_GetService(serviceType);
        }

        #endregion

        #region UMAC

        /// <summary>
        /// Does nothing on initialize. Device data arrives through OnCreate and UpdateInstance
        /// instead.
        /// </summary>
        public override void OnInitialize(ICoreObject obj, IInitializeParams initParams)
        {
        }

        /// <summary>
        /// Name and Number changes raise no write notification, while every other attribute goes to
        /// the base. A null change throws.
        /// </summary>
        protected override void FireWriteNotification(IAttributeChange attributeChange)
        {
            if (attributeChange is null)
            {
                throw new ArgumentNullException(nameof(attributeChange));
            }

            string attributeName = attributeChange.AttributeName;
            if (attributeName == "Name" ||
                attributeName == "Number")
            {
                return;
            }

            base.FireWriteNotification(attributeChange);
        }

        /// <summary>
        /// Built once. It adds an OwnCompareState adapter reached through the IOnlineObjectData
        /// prefix, and the whole dictionary is then marked read-only.
        /// </summary>
        protected override void InitializePropertyAdapterDictionaryIfRequired()
        {
            if (PropertyAdapterDictionary == null)
            {
                PropertyAdapterDictionary = new PropertyAdapterDictionaryPlusCodeBlock(this);
                IPropertyAdapter pa = new PropertyAdapterOnlineCompareState(this, "OwnCompareState", typeof(OnlineCompareState), true);
                ((IPropertyAdapterExtend)pa).AccessPrefix = typeof(IOnlineObjectData).FullName;
                PropertyAdapterDictionary.AddAdapter("OwnCompareState", pa);
                ((IIecplPropertyContainer)PropertyAdapterDictionary).SetReadOnly(true);
            }
        }

        /// <summary>
        /// Only the compile units relation is served. Taking CompileUnits may regenerate the block,
        /// and any other relation name yields an empty collection.
        /// </summary>
        public override IBrowsableCollection GetRelatedObjects(string relationName, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationName == "PlcLanguages.BlockLogic.CompileUnits")
            {
                var ownCompileUnits = (CompileUnitCollection)CompileUnits;
                var compileUnits = ownCompileUnits.GetBrowsableCompileUnits(collectionBehavior);
                return compileUnits;
            }
            else
            {
                return new BrowsableCollection(collectionBehavior);
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Initializes from either a device block or an offline core object. Offline objects only
        /// copy name, timestamps and flags, then reset the compare state. With a device block,
        /// IdentES is applied first and the device data only when no IdentES error occurred, so an
        /// empty IdentES still applies data. Language and load type are set in both device cases.
        /// </summary>
        protected override void OnCreate(object customInitializer)
        {
            base.OnCreate(customInitializer);

            var omsBlock = customInitializer as OmspBlock;

            if (omsBlock == null)
            {
                if (customInitializer is ICoreObject offlineCoreObject)
                {
                    InitFromOfflineCoreObject(CoreObject, offlineCoreObject, false);
                }

                OnlineObjectData.OwnCompareState = OnlineCompareState.NotChecked;

                return;
            }

            // Blocks created from device data allow symbolic access only.
            GeneralBlockSourceData.OnlySymbolicAccess = true;

            using (TimeStamps.LockoutChanges())
            {
                var identESerror = 0;
                byte[] identES = omsBlock.IdentES;
                bool dataContainsTimeStamps = false;

                if (identES != null && identES.Length != 0)
                {
                    identESerror = ApplyIdentESData(omsBlock, out dataContainsTimeStamps);

                    if (identESerror < 0)
                    {
                        Name = omsBlock.Name;
                        Number = omsBlock.Number;
                        BlockClass blockType = omsBlock.Type;
                        CoreAttributes.Subtype = blockType.ToString();
                        GeneralBlockSourceData.BlockType = blockType.ToBlockType();
                        OnlineUtilities.LogInvalidVersionWarning(GetDefaultFeedbackContext(), Name, null);
                    }
                }

                if (identESerror == 0)
                {
                    // Create a minimal structure similar to a valid block
                    ApplyOmsPlusData(omsBlock, !dataContainsTimeStamps);
                }

                Language = omsBlock.Language;
                LoadObject.LoadType = "PLUSBLOCK";
            }
        }

        /// <summary>
        /// Copies name, four timestamps and ConfiguredFlags from the offline object onto the online
        /// object. When rounding is requested each timestamp is cut to millisecond accuracy. Code
        /// and load-relevant timestamps are not copied.
        /// </summary>
        internal override void InitFromOfflineCoreObject(ICoreObject onlineCoreObject, ICoreObject offlineCoreObject, bool roundToOnlineTimestampAccuracy)
        {
            base.InitFromOfflineCoreObject(onlineCoreObject, offlineCoreObject, roundToOnlineTimestampAccuracy);

            Name = offlineCoreObject.GetName();

            ITimestampData attributes = offlineCoreObject.GetAttributeSet<ITimestampData>();
            ITimestampData offlineAttributes = onlineCoreObject.GetAttributeSet<ITimestampData>();
            offlineAttributes.InterfaceModified = (roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(attributes.InterfaceModified) : attributes.InterfaceModified);
            offlineAttributes.ParameterModified = (roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(attributes.ParameterModified) : attributes.ParameterModified);
            offlineAttributes.StructureModified = (roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(attributes.StructureModified) : attributes.StructureModified);
            offlineAttributes.OffsetRelevantModified = (roundToOnlineTimestampAccuracy ? RoundTimeStampToMilliseconds(attributes.OffsetRelevantModified) : attributes.OffsetRelevantModified);

            // readback configured InAttributes
            var attributesData = offlineCoreObject.GetAttributeSet<ICodeBlockData>();
            onlineCoreObject.GetAttributeSet<ICodeBlockData>().ConfiguredFlags = attributesData.ConfiguredFlags;
        }

        /// <summary>
        /// Decompresses IdentES and applies its initializers. Corrupt compressed data becomes a
        /// DataCorruptedException. A result of null or at most one byte flags InvalidOnlineVersion
        /// and returns -1, which CanOpen reports later. Otherwise the flag is cleared, old data bag
        /// children are removed, and the parsed map is applied. An empty map throws.
        /// </summary>
        private int ApplyIdentESData(OmspBlock omspBlockWrapper, out bool dataContainsTimeStamps)
        {
            dataContainsTimeStamps = false;
            var map = new PEDictionary<Type, PEDictionary<string, object>>();
            byte[] identES;
            var ifrManager = new IFRManagerOnline(BlockWorkingContext);
            try
            {
                identES = ifrManager.UncompressByteArray(DictTypes.UDM_IDENTES, omspBlockWrapper.IdentES);
            }
            catch (InvalidDataException)
            {
                throw new DataCorruptedException("data corruption detected");
            }
            if (identES == null || identES.Length <= 1)
            {
                SetExpandoBlockAttribute("InvalidOnlineVersion", true);
                return -1;
            }
            RemoveExpandoBlockAttribute("InvalidOnlineVersion");

            IObjectTypeInfo blockDerivedObjectType = CoreObject.Context.Meta.GetObjectType(StandardCodeBlockDataBagData.TypeId);

            // Cleanup old InitialValues or similar
            using (ICoreObjectCollection linkedInitializers = CoreObject.GetLinkedObjects(Automation.ObjectFrame.CoreObject.Children, blockDerivedObjectType, GetLinkedObjectsFlags.IncludeDeletedObjects))
            {
                // Old data bag children are deleted before parsing, so stale initial values cannot
                // mix with the new ones.
                CoreObject.Context.DeleteObjects(linkedInitializers.ToArray());
            }
            OmsPlusBlockUtilities.GetIdentESFromBuffer(identES, map, out string _, out string _, out IEnumerable<ICustomObjectInitializer> initializers);
            if (map.Count == 0)
            {
                throw new BlockLogicException("blocks online data after update are corrupted");
            }

            if (PLC.MDD.DownloadAttributes.TypeInfoBLOB &&
                omspBlockWrapper.TypeInfo != null &&
                omspBlockWrapper.TypeInfo.Length != 0)
            {
                var descriptionService = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
                // The subtype comes from the TypeInfo blob only when the device downloads it and
                // it is non-empty.
                if (OmsPlusBlockUtilitiesLoad.GetBrowsableType(omspBlockWrapper, descriptionService, out var typeName, out DataBlockTechnology _))
                {
                    CoreAttributes.Subtype = typeName;
                }
            }

            // Reports whether the map carried timestamps. UpdateInstance and OnCreate then skip
            // the device block's own timestamps.
            dataContainsTimeStamps = BlockUtil.RemapTimestamps(map);
            InitializationData.ApplyInitializerData(CoreObject, map);
            BlockBase.InitializeObjectFromInitializer(CoreObject, initializers);

            return 0;
        }

        /// <summary>
        /// Copies device block metadata and, when an interface description exists, the binary
        /// artifacts and compressed payloads that Regenerate needs. A null block, a proxy RID of 0
        /// or an unknown block type returns without changes. Library links are updated and object
        /// state is invalidated in both branches.
        /// </summary>
        private void ApplyOmsPlusData(OmspBlock omspBlockWrapper, bool useOMSPTimeStampData)
        {
            if(omspBlockWrapper == null ||
               omspBlockWrapper.OmsObjectProxyRid.RID == 0)
            {
                return;
            }

            var blocktype = omspBlockWrapper.Type;
            if (blocktype == BlockClass.UNKNOWN_BLOCK)
            {
                return;
            }

            var coreAttributes = CoreAttributes;
            //
            // Copy information from OMSP to OnlinePlusBlocks
            //
            coreAttributes.Name = omspBlockWrapper.Name;
            IMDDService mddService = PLC.MDD;
            IMDDPlusServiceDownload downloadAttributes = (IMDDPlusServiceDownload)mddService.DownloadAttributes;
            IMDDPlusServiceCompile compileAttributes = mddService.CompileAttributes as IMDDPlusServiceCompile;
            string compatibilityVersion = null;

            if (downloadAttributes.TypeInfoBLOB &&
                omspBlockWrapper.TypeInfo != null &&
                omspBlockWrapper.TypeInfo.Length != 0)
            {
                var descriptionService = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext);
                if (OmsPlusBlockUtilitiesLoad.GetBrowsableType(omspBlockWrapper, descriptionService, out string typeName, out DataBlockTechnology _))
                {
                    coreAttributes.Subtype = typeName;
                }

                OmsPlusBlockUtilitiesLoad.GetCompatibilityVersionFromTypeInfo(omspBlockWrapper, out compatibilityVersion);
            }

            // Without a version from TypeInfo, the PLC's own compatibility version is used, so the
            // expando is never left unset here.
            if (compatibilityVersion.IsNullOrEmpty())
            {
                compatibilityVersion = ProjectVersionUtil.ToVersionString(PLC.CompatibilityVersion);
            }

            SetExpandoBlockAttribute("CompatibilityVersion", compatibilityVersion);

            // Falls back to the block class name when TypeInfo gave no subtype.
            if (string.IsNullOrEmpty(coreAttributes.Subtype))
            {
                coreAttributes.Subtype = blocktype.ToString();
            }

            GeneralBlockSourceData.BlockLanguage = omspBlockWrapper.Language.ToModelLanguage();
            GeneralBlockSourceData.BlockType = blocktype.ToBlockType();
            GeneralBlockSourceData.Number = omspBlockWrapper.Number;
            GeneralBlockSourceData.TargetGroup = TargetGroup.PlcLanguage;

            //Namespaces
            if (omspBlockWrapper.HasNamespace)
            {
                // The fully qualified name is split into entity name and namespace. The namespace
                // entity is set only when that service is present.
                NamespaceUtilities.GetEntityNameAndNamespaceFromFullyQualifiedName(omspBlockWrapper.Name, out string entityName, out string entityNamespace);

                //Error handling, when namespaces type exists, but no namespace instance.
                INamespaceEntity namespaceEntity = GetService(typeof(INamespaceEntity)) as INamespaceEntity;
                namespaceEntity?.SetFullyQualifiedName(entityName, entityNamespace);
            }

            VelvoTroEntityInfo plcEntityInfo = omspBlockWrapper.PlcEntityInfo;

            if (plcEntityInfo != null)
            {
                foreach (VelvoTroEntityProvider<ICoreObject> plcEntityProvider in plcEntityInfo.GetEntityProvider<ICoreObject>())
                {
                    plcEntityProvider.WriteDestinationData(plcEntityInfo, CoreObject);
                }
            }

            // A protected block whose ES version starts with byte 0 or 11 is treated as
            // PersistentEncrypted, whatever protection the device reported.
            byte[] version = SetESVersion(omspBlockWrapper);
            ProtectionMode targetProtectionMode = (ProtectionMode)(short)omspBlockWrapper.KnowHowProtectedMode;
            if (targetProtectionMode != ProtectionMode.Unprotected)
            {
                //handling for blocks created by older software versions
                if (version[0] == 0 || version[0] == 11)
                {
                    targetProtectionMode = ProtectionMode.PersistentEncrypted;
                }
            }
            SetProtection(targetProtectionMode, omspBlockWrapper.KnowHowProtectedPassword);

            // Copy protection is only written when the device supports binding. A binding mode of
            // None clears the serial and switches to automatic assignment.
            if (downloadAttributes.BindingCapability != CompileBindingCapability.NoBinding)
            {
                IGeneralBindingData def = CoreObject.GetAttributeSet<IGeneralBindingData>();
                def.CopyProtectionMode = omspBlockWrapper.CopyProtectionBindingMode;
                if (def.CopyProtectionMode != BindingMode.None)
                {
                    def.CopyProtectionSerialNumber = omspBlockWrapper.CopyProtectionSerial;
                    def.CopyProtectionAssignment = AssignSerialNumber.Manually;
                }
                else
                {
                    def.CopyProtectionSerialNumber = string.Empty;
                    def.CopyProtectionAssignment = AssignSerialNumber.Automatically;
                }
            }

            // Set correct timestamps
            var timestamps = TimestampData;
            // OffsetRelevantModified follows InterfaceModified, and both LoadRelevantModified and
            // Modified take LastModified.
            if (useOMSPTimeStampData)
            {
                timestamps.CodeModified = omspBlockWrapper.CodeModified;
                timestamps.InterfaceModified = omspBlockWrapper.InterfaceModified;
                timestamps.OffsetRelevantModified = timestamps.InterfaceModified;
                timestamps.StructureModified = omspBlockWrapper.StructureModified;
                timestamps.ParameterModified = omspBlockWrapper.ParameterModified;
                timestamps.LoadRelevantModified = omspBlockWrapper.LastModified;
                timestamps.Modified = omspBlockWrapper.LastModified;
            }

            if (omspBlockWrapper.LocalErrorHandling > 0)
            {
                SetBlockAttribute(BlockAttribute.BlockLocalErrorHandling, true);
            }
        
            // If we don't have an interface description, the block was copy-protected in the PLC.
            if (omspBlockWrapper.InterfaceDescription != null && 
                 omspBlockWrapper.InterfaceDescription.Length != 0 &&
                 this.IsSupported(true))
            {
                // A change in LastUserModified updates the download time and gives the block a new
                // creation id.
                var loadableBinary = (IPlusLoadableCodeBlockBinary)GetOrCreateLoadableBinary();
                if (loadableBinary.DownloadTime != omspBlockWrapper.LastUserModified)
                {
                    loadableBinary.DownloadTime = omspBlockWrapper.LastUserModified;
                    GeneralBlockSourceData.CreationId = PLInterface.DateTimeExtensions.EnhancedUtcNow.Ticks;
                }

                // Artifacts for three binary targets, PLC, simulation and virtual PLC, are stored
                // separately, followed by the shared tables.
                BinaryArtifacts plcBinary = omspBlockWrapper.MultiBinaryUploadHandling.GetPlcBinaryArtifacts();
                loadableBinary.SetDependentBinaryData(plcBinary.Mc7PlusData,
                                                      plcBinary.ClosedImmediateData,
                                                      plcBinary.OptimizationInfoData,
                                                      plcBinary.FamilyKey,
                                                      PlusBinaryType.Plc);
                BinaryArtifacts simBinary = omspBlockWrapper.MultiBinaryUploadHandling.GetSimBinaryArtifacts();
                loadableBinary.SetDependentBinaryData(simBinary.Mc7PlusData,
                                                      simBinary.ClosedImmediateData,
                                                      simBinary.OptimizationInfoData,
                                                      simBinary.FamilyKey,
                                                      PlusBinaryType.Sim);
                BinaryArtifacts vPlcBinary = omspBlockWrapper.MultiBinaryUploadHandling.GetVPlcBinaryArtifacts();
                loadableBinary.SetDependentBinaryData(vPlcBinary.Mc7PlusData,
                                                      vPlcBinary.ClosedImmediateData,
                                                      vPlcBinary.OptimizationInfoData,
                                                      vPlcBinary.FamilyKey,
                                                      PlusBinaryType.VPlc);
                CommonBinaryArtifacts commonBinary = omspBlockWrapper.MultiBinaryUploadHandling.GetCommonBinaryArtifacts();
                loadableBinary.SetCommonBinaryData(commonBinary.ImmediateLongTable,
                                                   commonBinary.OwnSignature,
                                                   commonBinary.CalleeList,
                                                   (int)GetExpandoBlockAttribute("PenaltyBytes"));
                // Transient expandos such as PenaltyBytes are consumed into the binary and then
                // removed from the block.
                RemoveExpandoBlockAttribute("PenaltyBytes");

                object value = GetExpandoBlockAttribute("UnencryptedCodeBinaryLength");
                // The unencrypted length is only applied when the expando holds a ulong, and it is
                // removed either way.
                if (value is ulong)
                {
                    loadableBinary.SetUnencryptedCodeBinaryLength((ulong)value);
                }

                RemoveExpandoBlockAttribute("UnencryptedCodeBinaryLength");

                if (compileAttributes.SecurityEnabled)
                {
                    // A MAC is moved to the loadable binary only when exactly one is linked. It is
                    // removed from the block whenever present.
                    var mac = GetExpandoBlockAttribute("MAC") as CoreBlob;

                    if (mac != null)
                    {
                        using (ICoreObjectCollection loadableBinaries = CoreObject.GetLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, GetLinkedObjectsFlags.IncludeDeletedObjects))
                        {
                            if (loadableBinaries.Count == 1)
                            {
                                loadableBinaries[0].SetExpandoAttribute("MAC", mac);
                            }
                        }

                        RemoveExpandoBlockAttribute("MAC");
                    }

                    if (omspBlockWrapper.AdditionalMAC != null && omspBlockWrapper.AdditionalMAC.Length != 0)
                    {
                        SetExpandoBlockAttribute("AdditionalMAC", new CoreBlob(omspBlockWrapper.AdditionalMAC));
                    }
                }

                //
                // Store Network/Comment informationq
                //
                m_BodyDescriptionZip = omspBlockWrapper.BodyDescription;
                var ifrManager = new IFRManagerOnline(BlockWorkingContext);
                byte[] compilerSettings = omspBlockWrapper.CompilerSettings;
                if (compilerSettings != null && compilerSettings.Length != 0)
                {
                    byte[] buffer = ifrManager.UncompressByteArray(DictTypes.UDM_COMPOPT, compilerSettings);
                    if (buffer.Length != 0)
                    {
                        var blob = new CoreXmlBlob();
                        blob.GetStream(BlobMode.ReadWrite).Write(buffer, 0, buffer.Length);
                        CodeBlockData.CompilerSettings = blob;
                    }
                }
                byte[] debugInformation = omspBlockWrapper.DebugInfo;
                if (debugInformation != null && debugInformation.Length != 0)
                {
                    // Debug info with an external header is stored as it is. Anything else is
                    // decompressed first, and empty results are not stored.
                    byte[] buffer = (BlockWorkingContext.DlcResolver.Get<IDebugInfoFactoryCreator>().IsExternalDebugInfoHeader(debugInformation) ? debugInformation : ifrManager.UncompressByteArray(DictTypes.UDM_DBINFO, debugInformation));
                    if (buffer.Length != 0)
                    {
                        var blob = new CoreXmlBlob();
                        blob.GetStream(BlobMode.ReadWrite).Write(buffer, 0, buffer.Length);
                        loadableBinary.BlockDebugInformation = blob;
                    }
                }
                var obData = OBInfoData;
                if (obData != null)
                {
                    obData.PIP = omspBlockWrapper.PIP;
                }

                if (omspBlockWrapper.SyncCycleObAllowedPIP.Count > 0)
                {
                    var syncCycleObAllowedPIP = OBEventUtilities.InitializeBinaryBlobFromPipList(omspBlockWrapper.SyncCycleObAllowedPIP);
                    SetExpandoBlockAttribute("SyncCycleObAllowedPIP", syncCycleObAllowedPIP);
                }
                if (omspBlockWrapper.SyncCycleObCACF > 0)
                {
                    SetExpandoBlockAttribute("SyncCycleObCacf", omspBlockWrapper.SyncCycleObCACF);
                }

                m_IntRefDataZip = omspBlockWrapper.IntRefData;
                m_XrefInfoZip = omspBlockWrapper.XrefInfo;
                m_InterfaceDescriptionZip = omspBlockWrapper.InterfaceDescription;

                m_WorkMemoryLength = omspBlockWrapper.WorkMemoryLength;
                m_LoadMemoryLength = omspBlockWrapper.LoadMemoryLength;

                m_PlusLoadableBinary.WorkMemoryRequired = m_WorkMemoryLength;
                m_PlusLoadableBinary.LoadMemoryRequired = m_LoadMemoryLength;

                // None marks the uploaded binary as complete. The else branch asks for a loadable
                // compile instead.
                GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.None;

                m_LineCommentsZip = omspBlockWrapper.LineComments;
                m_NetworkCommentsZip = omspBlockWrapper.NetworkComments;
                m_NetworkTitlesZip = omspBlockWrapper.NetworkTitles;
                m_BlockComments = omspBlockWrapper.Comment;
                // Block comments and titles are applied right away and again during
                // Internal_Regenerate.
                RegenerateBlockCommentsAndTitles(m_BlockComments, false);
                m_BlockTitles = omspBlockWrapper.Title;
                RegenerateBlockCommentsAndTitles(m_BlockTitles, true);
            }
            else
            {
                GeneralBlockSourceData.CompileArtifacts = CompileNeededFor.Loadable;
            }

            ApplyOmsPlusLibraryData(omspBlockWrapper);

            ObjectState.Invalidate();
        }

        /// <summary>
        /// User library derivation wins over system library derivation. A block derived from
        /// neither loses both links.
        /// </summary>
        private void ApplyOmsPlusLibraryData(OmspBlock omspBlock)
        {
            if (omspBlock.DerivedFromUserLibrary)
            {
                UnlinkOnlineSystemLibBlock();
                LinkOnlineUserLibBlock(omspBlock);
            }
            else if (omspBlock.DerivedFromSystemLibrary)
            {
                UnlinkOnlineUserLibBlock();
                LinkOnlineSystemLibBlock(omspBlock);
            }
            else
            {
                UnlinkOnlineUserLibBlock();
                UnlinkOnlineSystemLibBlock();
            }
        }

        private void UnlinkOnlineUserLibBlock()
        {
            CoreObject.RemoveLinks(OnlineCodeBlockData.IsInstanceOf);
        }

        /// <summary>
        /// Card reader slot targets keep their derivation link.
        /// </summary>
        private void UnlinkOnlineSystemLibBlock()
        {
            if (ControllerTarget.IsTypeOf(typeof(CardReaderSlotData)))
                return;

            CoreObject.RemoveLinks(OnlineCodeBlockData.IsDerivedFrom);
        }

        /// <summary>
        /// Links the block to its system library origin. Without type or version ids it keeps an
        /// existing link, or otherwise links a new instruction proxy created in the program blocks
        /// folder. With ids it copies the library element found by version id into the project and
        /// relinks only when the copy differs from the current link. A missing element changes
        /// nothing.
        /// </summary>
        private void LinkOnlineSystemLibBlock(OmspBlock omspBlock)
        {
            if (!omspBlock.DerivedFromSystemLibrary)
            {
                throw new ArgumentException("The given omspBlock does not represent a system lib block");
            }

            ICoreObject originalOfflineLeftSystemLibBlockLink = CoreObject.GetLinkedObject(Automation.ObjectFrame.CoreObject.IsDerivedFrom);
            ICoreTypeObjectAttributes urlSLibBlockVersion = CoreObject.GetAttributeSet<ICoreTypeObjectAttributes>();
            if (urlSLibBlockVersion.TypeObjectId == Guid.Empty || urlSLibBlockVersion.VersionId == Guid.Empty)
            {
                if (originalOfflineLeftSystemLibBlockLink != null)
                {
                    return;
                }

                ICoreObject programBlocksFolder = PLC.ProgramBlocksFolder;
                var createParams = new Automation.ObjectFrame.CreateParams { MakeUnique = false };
                ICoreObject leftLinkTarget = IECPLInstructionProxyData.CreateInstance(CoreObject.Context, programBlocksFolder, createParams);

                CoreObject.AddLink(Automation.ObjectFrame.CoreObject.IsDerivedFrom, leftLinkTarget);
                return;
            }

            VELVOTROLibraryServiceInternal plcLibraryProvider = this.GetCommonService<VELVOTROLibraryServiceInternal>(BlockWorkingContext);
            VELVOTROLibraryElement plcLibraryElement = plcLibraryProvider.FindPlcLibraryElement(("VGUID:" + urlSLibBlockVersion.VersionId), ControllerTarget, LibraryElementNamespace.Global);
            if (plcLibraryElement == null)
            {
                return;
            }

            ICoreObject copiedSwFbObject = plcLibraryProvider.CopyPlcLibraryObjectToProject(plcLibraryElement, ControllerTarget, false);
            if (originalOfflineLeftSystemLibBlockLink == copiedSwFbObject)
            {
                return;
            }

            if (originalOfflineLeftSystemLibBlockLink != null)
            {
                CoreObject.RemoveLink(Automation.ObjectFrame.CoreObject.IsDerivedFrom, originalOfflineLeftSystemLibBlockLink);
            }

            CoreObject.AddLink(Automation.ObjectFrame.CoreObject.IsDerivedFrom, copiedSwFbObject);
        }

        /// <summary>
        /// Adds a textual reference under the parent, named by a new GUID and holding the block
        /// class name, unless an instance link already exists.
        /// </summary>
        private void LinkOnlineUserLibBlock(OmspBlock omspBlock)
        {
            if (!omspBlock.DerivedFromUserLibrary)
            {
                throw new ArgumentException("The given omspBlock does not represent a user lib block");
            }

            if (CoreObject.GetLinkedObject(OnlineCodeBlockData.IsInstanceOf) != null)
            {
                return;
            }

            IObjectTypeInfo onlineTargetBlockType = CoreObject.Context.Meta.GetObjectType(OnlineCodeBlockData.FullName);
            ICoreObject textualLink = CoreObject.Context.CreateTextualReference(Guid.NewGuid().ToString(), CoreObject.GetParent(), onlineTargetBlockType, omspBlock.Type.ToString());
            CoreObject.AddLink(OnlineCodeBlockData.IsInstanceOf, textualLink);
        }

        /// <summary>
        /// Uploads OB event data for EV blocks. It reuses the single existing event unless its type
        /// differs from the offline block's event, and otherwise creates one of the type the
        /// extension hook reports. It then transforms the device event data into that object. A
        /// null block or service, or a missing event manager, throws.
        /// </summary>
        private void UploadEvents(OmspBlock omspBlockWrapper, IMDDService mddService)
        {
            // OB events

            if (omspBlockWrapper == null)
            {
                throw new ArgumentNullException("omspBlockWrapper");
            }

            if (mddService == null)
            {
                throw new ArgumentNullException("mddService");
            }

            var eventManager = GetLanguageService<IOBEventManager>();
            if (eventManager == null)
            {
                throw new BlockLogicException("Unexpected behaviour - OB event manager is missing");
            }

            ICoreObjectCollection eventObjects = null;
            if (eventManager.AddEventHandler(CoreObject))
            {
                eventObjects = eventManager.GetEvents(CoreObject);
            }

            // Exactly one event object counts as existing. Zero or several leave it null, so a new
            // one is created.
            ICoreObject existingEvent = eventObjects != null && eventObjects.Count == 1 ? eventObjects[0] : null;
            // The event handler in the ON-Proxy contains no event type anymore. If the OFFLINE block has already an event object, take the event type from its event.
            if (existingEvent != null)
            {
                IBlockBase offlineBlock = GetOfflineBlock();
                if (offlineBlock != null && offlineBlock.CoreObject != null)
                {
                    ICoreObjectCollection offlineEventObjects = eventManager.GetEvents(offlineBlock.CoreObject);
                    // A type mismatch with the offline event discards the existing one, so the
                    // type is taken from device data.
                    if (offlineEventObjects != null && offlineEventObjects.Count == 1 && offlineEventObjects[0].GetObjectType().Id != existingEvent.GetObjectType().Id)
                    {
                        existingEvent = null;
                    }
                }
            }

            OmsPlusObject eventRemList = omspBlockWrapper.SWEvent;
            if (eventRemList != null && existingEvent == null)
            {
                // Acquire and instantiate the event
                IIECPLOnlineExtensionHook hook = this.GetCommonService<ICompilerDescriptionService>(BlockWorkingContext).GetOnlineExtensionHook(this);
                if (hook != null)
                {
                    string eventTypeName;
                    if (hook.GetObjectTypeName(omspBlockWrapper.OmspFactory.ClientSession, eventRemList.RID, out eventTypeName).Succeeded &&
                        !string.IsNullOrEmpty(eventTypeName))
                    {
                        IObjectTypeInfo objectType = CoreObject.Persistence.Meta.GetObjectType(eventTypeName);
                        if (objectType != null)
                        {
                            ICoreObjectCollection eventObjectsToDelete = eventManager.GetEvents(CoreObject);
                            bool createNewEventType = true;
                            // Only a single old event of a different type is deleted. A matching
                            // one is kept, and no new instance is created.
                            if (eventObjectsToDelete != null && eventObjectsToDelete.Count == 1)
                            {
                                ICoreObject eventObjectToDelete = eventObjectsToDelete[0];
                                if (eventObjectToDelete.GetObjectType().Id != objectType.Id)
                                {
                                    eventObjectToDelete.Delete();
                                }
                                else
                                {
                                    createNewEventType = false;
                                }
                            }

                            if (createNewEventType)
                            {
                                existingEvent = CoreObject.Context.CreateInstance(objectType, CoreObject);
                                existingEvent.AddLink(ControllerEventData.Handler, CoreObject);
                            }
                        }
                    }
                }
            }

            if (eventRemList != null && existingEvent != null)
            {
                ICoreObject offlineTarget = ControllerTarget;
                ICoreObject offlineRef = null;
                // The offline counterpart of the target is preferred for the transformation. Card
                // reader slots and failed lookups use the target itself.
                if (offlineTarget != null && !offlineTarget.IsTypeOf(typeof(CardReaderSlotData)))
                {
                    offlineRef = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetCommonService<ISplOnlineService>(offlineTarget).FindOfflineObject(offlineTarget);
                }

                IPlusTransformatorPrivate transformator = TransformatorFactory.GetTransformator(mddService, omspBlockWrapper.OmspFactory.ClientSession, offlineRef ?? offlineTarget);
                IInitializationData initData = new InitializationData();

                ((ITransform)transformator).AStoES(SPLOMSPlusObject.Create(ref eventRemList, false), initData);
                initData.ApplyInitializerData(existingEvent);
            }

            // When the PLC does not download HW events... ensure that the extended OB does not loose its events
            if (CoreAttributes.Subtype == "OB.HWProcessInterrupt" ||
                CoreAttributes.Subtype == "OB.HWProcessInterruptExtended")
            {
                uint[] hwEvents = omspBlockWrapper.HWEvents;
                IGenericAttributeSet obData = (IGenericAttributeSet)CoreObject.GetAttributeSet(typeof(IExpandoInformationData));
                if (hwEvents.Length != 0)
                {
                    obData.SetAttribute("HWEventRID_Count", hwEvents.Length);

                    for(int i =0; i < hwEvents.Length; i++)
                    { 
                        obData.SetAttribute("HWEventRID_"+i, hwEvents[i]);
                    }
                }
            }
        }

        #endregion

     }
}
