/*
 * Builds SplTagInfo records for the constants in an ident container XML by streaming through it
 * with one XmlReader. For each Ident element it first reads the LID and Name attributes, then
 * moves the same reader forward to the SimpleType and then to the Constant element, so the read
 * order is fixed. It looks the constant up in the optional tag entity cache to find its tag table.
 * Constants whose table is not in the upload set are skipped when that set is given. It then fills
 * comments, modification time, data type and the tag table object. A culture cache lives only for
 * the length of one CreateTagInfosForConstants call, so the comment step works only inside that
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Operations;
using Siemens.Automation.PEAPI;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PEAPIExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.PlcLanguages.Tools;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Helper class for calculation of <see cref="SplTagInfo"/> objects.
    /// </summary>
    class SplTagInfoFactory
    {
        /// <summary>
        /// When this is null, InitializeDataType falls back to its fixed default address scope.
        /// </summary>
        readonly IControllerTarget m_ControllerTarget;
        /// <summary>
        /// Lookups use the tag table name lower-cased with the invariant culture, so the keys must
        /// be stored in that form to be found.
        /// </summary>
        readonly Dictionary<string, ICoreObject> m_TagTableCache;
        readonly IMultilanguageCommentsRegenerator m_CommentsRegenerator;
        readonly IDataTypeService m_DataTypeService;
        /// <summary>
        /// Null means no filter and every constant is kept; otherwise a constant is kept only if
        /// its tag table name is a key here.
        /// </summary>
        readonly Dictionary<string, ICoreObject> m_TagTablesToUpload;

        readonly VelvoTroEntityTagCache m_TagEntityCache; // can be null if Plc database is not open
        /// <summary>
        /// When true, InitializeDataType leaves DataType null.
        /// </summary>
        readonly bool m_IsOnlineContext;

        /// <summary>
        /// Caches the culture info contained in DCI file to avoid repeated parsing.
        /// </summary>
        IDictionary<string, CultureInfo> m_LoadedCultures;

        public SplTagInfoFactory(IControllerTarget controllerTarget, Dictionary<string, ICoreObject> tagTableCache, IMultilanguageCommentsRegenerator commentsRegenerator, Dictionary<string, ICoreObject> tagTablesToUpload,
            VelvoTroEntityTagCache tagEntityCache, IDataTypeService dataTypeService, bool isOnlineContext)
        {
            m_ControllerTarget = controllerTarget;
            m_TagTableCache = tagTableCache;
            m_CommentsRegenerator = commentsRegenerator;
            m_TagTablesToUpload = tagTablesToUpload;
            m_TagEntityCache = tagEntityCache;
            m_DataTypeService = dataTypeService;
            m_IsOnlineContext = isOnlineContext;
        }

        /// <summary>
        /// Creates the tag infos for the constants declared in the given ident container XML.
        /// </summary>
        public List<SplTagInfo> CreateTagInfosForConstants(string lineCommentsXml, string identContainerXml)
        {
            var blTagInfoList = new List<SplTagInfo>();
            using (XmlReader reader = XmlReader.Create(new StringReader(identContainerXml), IFRUtilities.CommonReaderSettings))
            {
                // A fresh culture cache is made for each call and passed to the comments
                // regenerator for every constant, so cultures are parsed once per call and not
                // once per tag.
                m_LoadedCultures = new PEDictionary<string, CultureInfo>();
                // The handler may move the reader forward itself, through ReadOperandType and
                // ReadConstValue, so the next Read continues after the Constant element of the
                // Ident just handled.
                while (reader.Read())
                {
                    CreateAndInitializeTagInfosFromXml(reader, lineCommentsXml, blTagInfoList);
                }

                m_LoadedCultures = null;

                return blTagInfoList;
            }
        }

        private void CreateAndInitializeTagInfosFromXml(XmlReader reader, string lineCommentsXml, List<SplTagInfo> blTagInfoList)
        {
            // Only nodes named Ident are handled; end tags and all other nodes are ignored.
            if (reader.NodeType == XmlNodeType.EndElement || reader.Name != "Ident")
            {
                return;
            }
            // The attributes must be read while the reader is still on the Ident element.
            // ReadOperandType then searches forward for SimpleType, and ReadConstValue searches on
            // from there for Constant, so SimpleType is expected before Constant.
            var theLid = ReadLID(reader);
            var constName = ReadConstName(reader);
            var opType = ReadOperandType(reader);
            var constValue = ReadConstValue(reader);

            // With no entity cache, or no tag of that name, the tag and its table name are both
            // null.
            var tag = m_TagEntityCache?.FindTag(constName);
            var tagTableName = tag?.TagTable?.Name; // can be null, will be handled as from Online database

            // && binds tighter than ||. With no filter every constant passes. With a filter, the
            // table name must be non-null and a key, so constants with an unknown table are
            // dropped.
            if (m_TagTablesToUpload == null || tagTableName != null && m_TagTablesToUpload.ContainsKey(tagTableName))
            {
                SplTagInfo tagInfo = CreateSplTagInfo(theLid, constName, constValue, tagTableName, opType);
                //tag component
                InitializeComments(tagInfo, lineCommentsXml);
                InitializeLoadRelevantModifiedTime(tagInfo, tag);
                InitializeDataType(tagInfo, opType);
                InitializeTagTable(tagInfo);
                blTagInfoList.Add(tagInfo);
            }
        }

        private static SplTagInfo CreateSplTagInfo(uint theLid, string constName, string constValue, string tagTableName, TypeClass opType)
        {
            var splTagInfo = new SplTagInfo()
            {
                Target = "WelratorConstantTagData",
                LocalIdentifier = theLid,
                LocalIdentifierIsValid = true,
                Name = constName,
                Value = constValue,
                TagTableName = tagTableName,
                DataTypeName = opType.ToString()
            };
            return splTagInfo;
        }

        uint ReadLID(XmlReader reader)
        {
            // 0 is returned when the attribute is missing; a non-numeric or out-of-range value
            // makes Convert.ToUInt32 throw.
            uint theLid = 0; //invalid
            if (reader.MoveToAttribute("LID"))
            {
                theLid = Convert.ToUInt32(reader.Value);
            }
            return theLid;
        }

        string ReadConstName(XmlReader reader)
        {
            string constName = null;
            if (reader.MoveToAttribute("Name"))
            {
                constName = reader.Value;
            }
            return constName;
        }

        void InitializeTagTable(SplTagInfo tagInfo)
        {
            ICoreObject tagTable = null;
            if (tagInfo.TagTableName != null)
            {
                // A name missing from the cache, or a null name, leaves TagTable null.
                m_TagTableCache.TryGetValue(tagInfo.TagTableName.ToLower(CultureInfo.InvariantCulture), out tagTable);
            }
            tagInfo.TagTable = tagTable;
        }

        static void InitializeLoadRelevantModifiedTime(SplTagInfo tagInfo, VelvoTroTag tag)
        {
            // Stays DateTime.MinValue when the tag, its table or the table's container is null,
            // because the null-conditional chain then skips the call.
            DateTime lastUnsavedModificationDate = DateTime.MinValue;
            tag?.TagTable?.TagTablesContainer?.TryGetLastModifiedOfArea((int)tag.Area, ref lastUnsavedModificationDate);
            tagInfo.LoadRelevantModifiedTime = lastUnsavedModificationDate;
        }

        void InitializeComments(SplTagInfo tagInfo, string comments)
        {
            IDictionary<CultureInfo, string> commentDictionary;
            // The whole line comments XML is handed over again for every constant; only the entry
            // for this constant's LID is used.
            tagInfo.CommentObject = CreateComments(comments, m_LoadedCultures, tagInfo.LocalIdentifier, out commentDictionary);
            // A LID with no comments leaves the out dictionary null, so an empty dictionary is
            // stored instead.
            tagInfo.MultiLanguageComments = commentDictionary ?? new Dictionary<CultureInfo, string>();
        }

        void InitializeDataType(SplTagInfo tagInfo, TypeClass opType)
        {
            IBLDataType dataType = null;
            // This default is replaced whenever a controller target is present.
            string addressScope = "S71200"; //used if m_ControllerTarget is null or cpu uses FamilyID
            if (m_ControllerTarget != null)
            {
                addressScope = m_ControllerTarget.AddressScope;
            }
            // In an online context no conversion is done and DataType stays null.
            if (!m_IsOnlineContext) // in online context, OmspStructUtilities.GetPLCType(opType, addressScope) is working and is a member of the database
            {
                dataType = OmspStructUtilities.IECPLDataType2BLTagDataType(m_DataTypeService, opType, addressScope);
            }
            tagInfo.DataType = dataType;
        }

        CoreTextAttribute CreateComments(string comments, IDictionary<string, CultureInfo> loadedCultures, uint theLid, out IDictionary<CultureInfo, string> commentDictionary)
        {
            var multiLanguageComment = new CoreTextAttribute();
            var commentDict = m_CommentsRegenerator.RegenerateTagComments(comments, loadedCultures);
            // On a miss, TryGetValue sets commentDictionary to null and an empty text attribute is
            // returned.
            if (commentDict.TryGetValue(theLid, out commentDictionary))
            {
                foreach (var kvp in commentDictionary)
                {
                    multiLanguageComment[kvp.Key] = kvp.Value; // remove the culture info -> create a resource id -> change culture info -> pe memory leakage
                }
            }
            return multiLanguageComment;
        }

        string ReadConstValue(XmlReader reader)
        {
            string constValue = null;
            // Scans forward from the current node to the next node named Constant. If that node
            // has no Value attribute, the result is null. If no Constant follows, the reader
            // reaches the end of the document and the outer loop stops.
            while (reader.Read())
            {
                if (reader.Name != "Constant") continue;
                if (!reader.MoveToAttribute("Value"))
                {
                    break;
                }
                else
                {
                    constValue = reader.Value;
                    break;
                }
            }
            return constValue;
        }

        /// <summary>
        /// Reads the SimpleType of the symbol.
        /// This is for instance a value like Void, String or Double.
        /// </summary>
        TypeClass ReadOperandType(XmlReader reader)
        {
            // Kept when no SimpleType node follows; Enum.TryParse also sets this default when
            // parsing fails.
            TypeClass operandType = default(TypeClass); //invalid
            while (reader.Read())
            {
                if (reader.Name != "SimpleType") continue;
                // ReadString returns the element's text content; the spelling check below is
                // case-sensitive, while the parse after it ignores case.
                string operandTypeValue = reader.ReadString();
                if (operandTypeValue.Equals("LTime_Of_Day")) // different spelling, use the right language term
                {
                    operandTypeValue = "LTOD";
                }
                // The case-insensitive parse maps, for example, "int" or "INT" to the same member.
                Enum.TryParse(operandTypeValue, true, out operandType);
                break;
            }
            return operandType;
        }
    }
}
