/*
 * Exposes helpers and two plug-in classes for the Openness layer of block handling. Static mappers
 * convert in both directions between symbol-path dereference kinds and their Openness enum,
 * between template types and Openness names, and between format names and Format values. One class
 * answers generic-browser child queries by handing them to a compiler command handler it loads by
 * name. Another stamps blocks with an "OpnsCustomer" expando attribute derived from this
 * assembly's version, and carries that marker across clipboard copy and insert.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Types;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Platform.DOLExternal;
    using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
    using Siemens.Welrator.Lang.ResourceHandling.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
    using Siemens.Welrator.PlcLanguages.OpennessInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Translates the internal dereference kind plus the presence of index data into a single
    /// Openness kind, and back again.
    /// </summary>
    internal static class DereferenceKindOPNSMapper
    {
        /// <summary>
        /// A null access object has no index data and is treated as kind None, so it yields
        /// DereferenceKindOPNS.None rather than throwing.
        /// </summary>
        public static DereferenceKindOPNS GetDereferenceKindOPNS(ISymbolPathData accessObject)
        {
            // True only when IndexData is non-null and holds at least one entry.
            bool hasIndex = accessObject?.IndexData?.Any() == true;

            switch (accessObject != null ? accessObject.DereferenceKind : DereferenceKindEOM.None)
            {
                case DereferenceKindEOM.None:
                    return hasIndex ? DereferenceKindOPNS.Array : DereferenceKindOPNS.None;
                case DereferenceKindEOM.Reference:
                    return hasIndex ? DereferenceKindOPNS.ReferenceToArray : DereferenceKindOPNS.Reference;
                // An array of references is only representable when indexed; without an index it
                // is rejected with NotImplementedException.
                case DereferenceKindEOM.ArrayOfReferences:
                    if (hasIndex)
                    {
                        return DereferenceKindOPNS.ArrayOfReference;
                    }
                    throw new System.NotImplementedException(
                        "OPNS can not handle in the case no index exists: '" + accessObject.DereferenceKind.ToString() + "'.");
                // Any other kind throws; accessObject cannot be null here because null already
                // mapped to the None case.
                default:
                    throw new NotImplementedException(
                        string.Format(
                        "OPNS can not handle: DereferenceKind='{0}', has Index='{1}'.",
                        accessObject.DereferenceKind.ToString(),
                        hasIndex));
            }
        }

        /// <summary>
        /// Reverse mapping: the Array, ReferenceToArray and ArrayOfReference kinds set isArray, and
        /// the internal kind is None, Reference or ArrayOfReferences. Kinds not listed in the
        /// switch, and None, leave isArray false and return DereferenceKindEOM.None.
        /// </summary>
        public static DereferenceKindEOM GetDereferenceKindEOM(DereferenceKindOPNS dereferenceKind, bool hasIndex)
        {
            bool isArray = false;
            var dereferenceKindEOM = DereferenceKindEOM.None;

            switch (dereferenceKind)
            {
                case DereferenceKindOPNS.Array:
                    isArray = true;
                    break;
                case DereferenceKindOPNS.Reference:
                    dereferenceKindEOM = DereferenceKindEOM.Reference;
                    break;
                case DereferenceKindOPNS.ReferenceToArray:
                    dereferenceKindEOM = DereferenceKindEOM.Reference;
                    isArray = true;
                    break;
                case DereferenceKindOPNS.ArrayOfReference:
                    isArray = true;
                    dereferenceKindEOM = DereferenceKindEOM.ArrayOfReferences;
                    break;
            }

            // The array flag must match hasIndex, except that None with an index passes through.
            // Traced: None with an index gives (false || false), so no throw. Array without an
            // index gives true && (true != false), so it throws. Reference with an index gives
            // true && (false != true), so it also throws a UserException.
            if ((dereferenceKind != DereferenceKindOPNS.None || !hasIndex) && isArray != hasIndex)
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_ImportError", (MultilingualText[])null);
            }

            return dereferenceKindEOM;
        }
    }

    /// <summary>
    /// Returns the Openness name of the three known template types, and an empty string for every
    /// other value.
    /// </summary>
    public static class EnumGetHelper
    {
        public static string GetOpennessTemplateType(TemplateType type)
        {
            switch (type)
            {
                case TemplateType.CardinalityTemplate:
                    return "Cardinality";
                case TemplateType.TypeTemplate:
                    return "Type";
                case TemplateType.OperationTemplate:
                    return "Operation";
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Keeps two lookup tables, name to Format and Format to name, filled once in the static
    /// constructor. "Bin" ↔ Format.Binary is the only entry whose text differs from the enum member
    /// name.
    /// </summary>
    public static class FormatMapper
    {
        /// <summary>
        /// Static field initializers run before this body, so both dictionaries exist here even
        /// though they are declared below. The guard makes the fill happen at most once.
        /// </summary>
        static FormatMapper()
        {
            if (!s_IsInitialized)
            {
                s_StringToFormat["Real"] = Format.Real;
                s_StringToFormat["Bin"] = Format.Binary;
                s_StringToFormat["DecSigned"] = Format.DecSigned;
                s_StringToFormat["DecUnsigned"] = Format.DecUnsigned;
                s_StringToFormat["Pointer"] = Format.Pointer;
                s_StringToFormat["CharSequence"] = Format.CharSequence;
                s_StringToFormat["DecSequence"] = Format.DecSequence;
                s_StringToFormat["Hex"] = Format.Hex;
                s_StringToFormat["S5Count"] = Format.S5Count;
                s_StringToFormat["Time"] = Format.Time;
                s_StringToFormat["Date"] = Format.Date;
                s_StringToFormat["TimeOfDay"] = Format.TimeOfDay;
                s_StringToFormat["S5Time"] = Format.S5Time;
                s_StringToFormat["Bool"] = Format.Bool;
                s_StringToFormat["Oct"] = Format.Oct;
                s_StringToFormat["Bcd"] = Format.Bcd;
                s_StringToFormat["DateAndTime"] = Format.DateAndTime;
                s_StringToFormat["String"] = Format.String;
                s_StringToFormat["Any"] = Format.Any;
                s_StringToFormat["Number"] = Format.Number;
                s_StringToFormat["Char"] = Format.Char;
                s_StringToFormat["HexSequence"] = Format.HexSequence;

                s_FormatToString[Format.Real] = "Real";
                s_FormatToString[Format.Binary] = "Bin";
                s_FormatToString[Format.DecSigned] = "DecSigned";
                s_FormatToString[Format.DecUnsigned] = "DecUnsigned";
                s_FormatToString[Format.Pointer] = "Pointer";
                s_FormatToString[Format.CharSequence] = "CharSequence";
                s_FormatToString[Format.DecSequence] = "DecSequence";
                s_FormatToString[Format.Hex] = "Hex";
                s_FormatToString[Format.S5Count] = "S5Count";
                s_FormatToString[Format.Time] = "Time";
                s_FormatToString[Format.Date] = "Date";
                s_FormatToString[Format.TimeOfDay] = "TimeOfDay";
                s_FormatToString[Format.S5Time] = "S5Time";
                s_FormatToString[Format.Bool] = "Bool";
                s_FormatToString[Format.Oct] = "Oct";
                s_FormatToString[Format.Bcd] = "Bcd";
                s_FormatToString[Format.DateAndTime] = "DateAndTime";
                s_FormatToString[Format.String] = "String";
                s_FormatToString[Format.Any] = "Any";
                s_FormatToString[Format.Number] = "Number";
                s_FormatToString[Format.Char] = "Char";
                s_FormatToString[Format.HexSequence] = "HexSequence";

                s_IsInitialized = true;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so any entry a caller adds or removes changes
        /// every later Map(string) call.
        /// </summary>
        public static IDictionary<string, Format> StringToOperandRange
        {
            get
            {
                return s_StringToFormat;
            }
        }

        public static IDictionary<Format, string> OperandRangeToString
        {
            get
            {
                return s_FormatToString;
            }
        }

        /// <summary>
        /// An unknown name is passed to ThrowWrongTypeException. If that call returns, the result
        /// stays Format.None. A null name makes Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        public static Format Map(string format)
        {
            Format result = Format.None;
            if (StringToOperandRange.ContainsKey(format))
            {
                result = StringToOperandRange[format];
            }
            else
            {
                OpnsStaticHelper2.ThrowWrongTypeException(
                    "Format",
                    typeof(Format).ToString(),
                    format,
                    string.Empty);
            }

            return result;
        }

        /// <summary>
        /// Unlike the string overload, this never reports an error: a Format with no table entry,
        /// such as Format.None, comes back as the text "None".
        /// </summary>
        public static string Map(Format format)
        {
            string result = "None";
            if (OperandRangeToString.ContainsKey(format))
            {
                result = OperandRangeToString[format];
            }

            return result;
        }

        /// <summary>
        /// Name-to-format table, filled by the static constructor.
        /// </summary>
        private static IDictionary<string, Format> s_StringToFormat = new Dictionary<string, Format>();
        /// <summary>
        /// Format-to-name table, filled by the static constructor with the inverse entries.
        /// </summary>
        private static IDictionary<Format, string> s_FormatToString = new Dictionary<Format, string>();
        /// <summary>
        /// Set once both tables are filled.
        /// </summary>
        private static bool s_IsInitialized = false;
    }

    /// <summary>
    /// Creates the instance data block for an instruction call during import.
    /// </summary>
    internal static class InstructionCallInfoImporter
    {
        /// <summary>
        /// The created block is written to createParams.InstanceDB only when creation returns
        /// non-null, so a null result leaves any earlier InstanceDB in place. A null createParams
        /// is rejected before anything is created.
        /// </summary>
        internal static IIdentDataEOM CreateDBForCallInfo(
            InstanceOpns instance,
            CreateParameters createParams,
            ProgrammingLanguage language = ProgrammingLanguage.NONE)
        {
            if (createParams == null)
            {
                throw new ArgumentNullException("createParams");
            }

            var db = InstanceOpns.Create(instance, createParams, language);
            if (db != null)
            {
                createParams.InstanceDB = db;
            }

            return db;
        }
    }

    /// <summary>
    /// Generic-browser extension that adds nothing itself and forwards child queries for blocks to
    /// a compiler command handler plug-in.
    /// </summary>
    public class OpnsBlockCompileRouter : DlcBase, IGenericBrowserBrowsingExtension
    {
        /// <summary>
        /// Each query carries one relation set; multi-relation queries are not offered.
        /// </summary>
        bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery
        {
            get { return false; }
        }

        /// <summary>
        /// Leaves the caller's collection unchanged, so no extra children are added.
        /// </summary>
        IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(
            IBrowsable parent,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            IBrowsableCollection targetCollection)
        {
            return targetCollection;
        }

        /// <summary>
        /// Resolves the core object from the parent's services first, then from IBlock.CoreObject.
        /// If neither gives one, it throws InvalidOperationException. Otherwise it loads the
        /// handler through the working context's DLC manager on each call and returns the handler's
        /// children.
        /// </summary>
        IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(
            IBrowsable parent,
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            BrowsableCollectionBehavior collectionBehavior)
        {
            var coreObject = parent.GetService<ICoreObject>() ??
                (parent as IBlock)?.CoreObject;

            if (coreObject == null)
            {
                throw new System.InvalidOperationException();
            }

            var workingContext = coreObject.GetWorkingContext();
            var owner = workingContext.DlcManager.Load(
                "Siemens.Automation.Openness.Services.Compiler.CommandHandler")
                as IGenericBrowserBrowsingExtension;

            // The loaded object must implement the browsing extension interface; if loading fails
            // or the type does not match, the EnvironmentException reports it.
            if (owner == null)
            {
                throw new EnvironmentException("Business logic error: Could not load DLC 'Siemens.Automation.Openness.Services.Compiler.CommandHandler.'");
            }

            return owner.GetChildren((IBrowsable)coreObject, relationNames, filter, sorter, collectionBehavior);
        }
    }

    /// <summary>
    /// Maintains the "OpnsCustomer" expando marker on blocks and keeps it across copy and paste
    /// through the editor clipboard hooks.
    /// </summary>
    internal class OpnsBlockUpdater : DlcBase, IEditorClipboardListener
    {
        public OpnsBlockUpdater()
        {
        }

        /// <summary>
        /// Stores the default target used when SetOpnsExpandoAttribute is called without an
        /// argument.
        /// </summary>
        public OpnsBlockUpdater(ICoreObject coreObject)
        {
            m_coreObject = coreObject;
        }

        /// <summary>
        /// Requires either an argument or a core object from the constructor; otherwise the
        /// attribute-set lookup has nothing to run on. An existing non-empty value is kept, so the
        /// marker is written only once per block.
        /// </summary>
        public void SetOpnsExpandoAttribute(ICoreObject coreObject = null)
        {
            IGenericAttributeSet expandoAttributes = null;

            if (coreObject == null)
            {
                expandoAttributes = (IGenericAttributeSet)m_coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            }
            else
            {
                expandoAttributes = (IGenericAttributeSet)coreObject.GetAttributeSet(typeof(ICoreExpandoAttributes));
            }

            var opnsCustomerValue = GetOpnsCustomerValue();

            string value = (string)expandoAttributes.GetAttribute(s_OpnsCustomerName);
            if (string.IsNullOrEmpty(value))
            {
                expandoAttributes.SetAttribute(s_OpnsCustomerName, opnsCustomerValue);
            }
        }

        /// <summary>
        /// Joins the major and minor parts of this assembly's version with no separator; for
        /// example, Major 2 and Minor 5 give "25".
        /// </summary>
        public static string GetOpnsCustomerValue()
        {
            var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return $"{version.Major}{version.Minor}";
        }

        /// <summary>
        /// Only online data blocks, function blocks and function data blocks are handled. The
        /// marker is put on the clipboard as an int under the same key, and a missing or
        /// non-numeric attribute puts nothing there.
        /// </summary>
        public void OnCopy(IDataObject dataObject, ICoreObject block)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            var type = block.GetBlockType();
            if (type == BlockClass.OnlineDataBlock || type == BlockClass.FunctionBlock || type == BlockClass.FunctionDataBlock)
            {
                var expandoAttributes = block.GetExpandoAttributes();

                int result;
                if (int.TryParse(expandoAttributes.GetAttribute(s_OpnsCustomerName)?.ToString(), out result))
                {
                    dataObject.SetData(s_OpnsCustomerName, result);
                }
            }
        }

        /// <summary>
        /// For every content type except Full, a pasted block of the three handled classes gets the
        /// marker when the clipboard carries the key and the block has none. The value written is
        /// freshly computed from this assembly, not the number that was copied.
        /// </summary>
        public void OnInsert(IDataObject dataObject, ICoreObject block, ClipboardContentType usedContentType)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException("dataObject");
            }

            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            if (usedContentType != ClipboardContentType.Full)
            {
                var type = block.GetBlockType();
                if (type == BlockClass.OnlineDataBlock || type == BlockClass.FunctionBlock || type == BlockClass.FunctionDataBlock)
                {
                    if (dataObject.GetDataPresent(s_OpnsCustomerName) && block.GetExpandoAttribute<object>(s_OpnsCustomerName) == null)
                    {
                        // Retargets this instance to the pasted block, so later parameterless
                        // SetOpnsExpandoAttribute calls act on it.
                        m_coreObject = block;
                        SetOpnsExpandoAttribute(block);
                    }
                }
            }
        }

        /// <summary>
        /// One key serves as both the expando attribute name and the clipboard data format, so copy
        /// and insert find each other's data.
        /// </summary>
        public const string s_OpnsCustomerName = "OpnsCustomer";

        /// <summary>
        /// Target block for parameterless SetOpnsExpandoAttribute calls; set by the constructor or
        /// by OnInsert.
        /// </summary>
        private ICoreObject m_coreObject;
    }
}
