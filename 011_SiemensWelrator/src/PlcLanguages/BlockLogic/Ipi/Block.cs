/*
 * Wraps a stored block object behind IBlockAccess. It answers interface XML export, up-to-date
 * checks, used types and culture-keyed comments through the block's language object and its
 * attribute sets. Block itself returns neutral defaults (no number, unknown class, empty type and
 * version ids), which subclasses override. Block.Factory is the entry point: it turns null,
 * reference (TRef) and, by default, deleted objects into InvalidBlock, and otherwise picks a
 * subclass by the object's type id. Each subclass factory receives an Initializer whose attribute
 * set list it may extend before construction, and unmatched type ids fall back to a plain Block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport.Filter;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal.BlockRuntimeData;
using Siemens.Welrator.Symbols.Internal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    /// <summary>
    /// Base accessor for any block type; subclasses override the virtual members and
    /// CheckCompileState, while the comment and interface readers here are shared by all of them.
    /// </summary>
    internal class Block : CoreObjectAccess, IBlockAccess
    {
        /// <summary>
        /// Protected, so instances come only from Block.Factory or the subclass factories; the base
        /// constructor loads the attribute sets named by the initializer.
        /// </summary>
        protected Block(Initializer initializer)
            : base(initializer)
        { }

        #region IBlockAccess Members

        public string GetInterfaceXml()
        {
            // The cast requires the language object's interface to support the internal interface
            // type; otherwise it throws InvalidCastException.
            IBLBlockInterfaceInternal blockInterface = (IBLBlockInterfaceInternal)IecplUtilities.GetIECPLObject(CoreObject).BlockInterface;


            StringBuilder sb = new StringBuilder();
            // The writer appends into sb, so the XML text is only complete there after the Flush
            // below.
            XmlWriter stringWriter = XmlWriter.Create(sb);
            // Exports in detailed mode; the two true flags are passed to XmlExportInfo as given.
            blockInterface.Export(new XmlExportInfo(
                stringWriter, XmlExportImportMode.Detailed,
                true, true));

            // Without this, output still buffered in the writer would be missing from the returned
            // string.
            stringWriter.Flush();

            return sb.ToString();
        }

        /// <summary>
        /// Returns true only when the compile state check passes and the interface can still be
        /// exported in detailed mode; either failure yields false.
        /// </summary>
        public bool GetIsUpToDate()
        {
            // The virtual check runs first, so subclasses whose check always passes (system data
            // types, templates, extension modules) still go through the export test below.
            if (!CheckCompileState())
                return false;

            // Check if sources are deleted or if interface is outdated:
            IXmlExportImport xmlExportImport = DlcExtensions.GetService<IXmlExportImport>(IecplUtilities.GetIECPLObject(CoreObject).BlockInterface);
            // A missing export service counts as not up to date rather than throwing.
            if (xmlExportImport == null || !xmlExportImport.CanBeExported(XmlExportImportMode.Detailed))
                return false;

            return true;
        }

        /// <summary>
        /// Base rule: only objects whose change state is Compiled pass; any other state returns
        /// false.
        /// </summary>
        protected virtual bool CheckCompileState()
        {
            IIECPLObject blockObject = IecplUtilities.GetIECPLObject(CoreObject);

            // Type/block interface is always up to date, if it has be never changed.
            if (blockObject.CurrentChangeState != Lang.BlockHandling.DOLExternal.ChangeState.Compiled)
                return false;
            return true;
        }

        public IList<IBlockAccess> GetUsedTypes()
        {
            // Each block found in the interface is wrapped through Factory.Create, so deleted or
            // reference objects become InvalidBlock entries in the list instead of being dropped.
            return InterfaceModelHelper.EnumerateBlocksUsedInBlockInterface(CoreObject, false, true, true)
                .Select(x => Factory.Create(x))
                .ToList();
        }

        /// <summary>
        /// Default for blocks with no subclass; WellKnownBlock and its subclasses override it.
        /// </summary>
        public virtual TypeCategoryEnum GetTypeCategory()
        {
            return TypeCategoryEnum.None;
        }

        public virtual Guid GetTypeId()
        {
            return Guid.Empty;
        }

        public virtual Guid GetVersionId()
        {
            return Guid.Empty;
        }

        /// <summary>
        /// Returns null when the source data holds no comment, whereas InvalidBlock returns an
        /// empty dictionary.
        /// </summary>
        public IDictionary<CultureInfo, string> GetBlockComment()
        {
            IGeneralBlockSourceData gbsd = As<IGeneralBlockSourceData>();
            // The cast to the text access type is what lets the comment's cultures be enumerated.
            ICoreTextDataAccess comment = (ICoreTextDataAccess)gbsd.Comment;
            return comment != null ? ProvideCultureSpecificComments(comment) : null;
        }

        /// <summary>
        /// Maps each key of the interface comments object's comment attribute set to its
        /// per-culture texts; a missing linked object, missing set or empty set gives an empty
        /// dictionary, never null.
        /// </summary>
        public IDictionary<string, IDictionary<CultureInfo, string>> GetBlockInterfaceComments()
        {
            ICoreObject interfaceComments = GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
            // The null-conditional leaves set null when no interface comments object is linked,
            // which the check below handles.
            IGenericAttributeSet set = (IGenericAttributeSet)interfaceComments?.GetAttributeSet(typeof(ICommentsExpandoAttributeSet));
            PEDictionary<string, IDictionary<CultureInfo, string>> retVal = new PEDictionary<string, IDictionary<CultureInfo, string>>();

            if (set == null || set.AttributeCount == 0)
                return retVal;

            foreach (KeyValuePair<string, ICoreTextDataAccess> varData in set.EnumerateData<ICoreTextDataAccess>())
            {
                IDictionary<CultureInfo, string> comments = ProvideCultureSpecificComments(varData.Value);

                retVal.Add(varData.Key, comments);
            }

            return retVal;
        }

        /// <summary>
        /// Copies every culture the text holds into a new dictionary, e.g. a comment with English
        /// and German texts yields two entries keyed by those cultures; a text with no cultures
        /// yields an empty dictionary.
        /// </summary>
        static IDictionary<CultureInfo, string> ProvideCultureSpecificComments(ICoreTextDataAccess comment)
        {
            PEDictionary<CultureInfo, string> cultureSpecificComments = new PEDictionary<CultureInfo, string>();

            CultureInfo[] cultures = comment.GetAllCultures();
            foreach (CultureInfo culture in cultures)
                cultureSpecificComments.Add(culture, comment[culture]);

            return cultureSpecificComments;
        }

        /// <summary>
        /// -1 marks a block without a number; code, data, template and system type blocks return
        /// their stored number instead.
        /// </summary>
        public virtual int GetNumber()
        {
            return -1;
        }

        public virtual Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass BlockClass
        { get { return BlockClass.Unknown; } }

        public virtual string BlockTypeString
        { get { return string.Empty; } }

        public virtual bool IsOptimizedBlock
        { get { return false; } }
        #endregion

        /// <summary>
        /// Creation point used by Block.GetUsedTypes, DataBlock.GetDerivedType and
        /// MfbUdt.GetProgramObject.
        /// </summary>
        internal class Factory
        {
            /// <summary>
            /// Overload that treats deleted objects as invalid.
            /// </summary>
            public static IBlockAccess Create(ICoreObject coreObject)
            {
                return Create(coreObject, true);
            }

            /// <summary>
            /// Passing false for invalidateDeletedObjects still wraps objects that are deleted or
            /// being deleted in a typed accessor; null and reference objects are rejected either
            /// way.
            /// </summary>
            public static IBlockAccess Create(ICoreObject coreObject, bool invalidateDeletedObjects)
            {
                if (coreObject == null || coreObject.IsTRef)
                    return new InvalidBlock(coreObject);

                if (invalidateDeletedObjects)
                {
                    // Must be always first check, to be sure it's not longer available in db.
                    if (coreObject.IsDeleted || coreObject.IsDeleting)
                        return new InvalidBlock(coreObject);
                }

                // Every block loads core attributes and general source data; subclass factories
                // append their own sets to this same list.
                List<Type> attributeSetTypes = new List<Type>
                {
                    typeof(ICoreAttributes),
                    typeof(IGeneralBlockSourceData)
                };

                IObjectTypeInfo objInfo = coreObject.GetObjectType();
                TypeId typeId = objInfo.Id;

                // The initializer holds this list by reference, so sets added by CreateDataBlock
                // and the other factories reach the base constructor that loads them.
                Block.Initializer initializer = new Block.Initializer(
                    coreObject,
                    attributeSetTypes);
                // Both data block and technological data block type ids map to DataBlock; any
                // other id gives a plain Block with only the two base attribute sets.
                if (typeId == DataBlockData.TypeId)
                    return DataBlock.CreateDataBlock(initializer);
                else if (typeId == CodeBlockData.TypeId)
                    return CodeBlock.CreateCodeBlock(initializer);
                else if (typeId == UserTypeData.TypeId)
                    return UserType.CreateUserType(initializer);
                else if (typeId == SystemDatatypeData.TypeId)
                    return SystemDatatype.CreateSystemDatatype(initializer);
                else if (typeId == FunctionBlockTemplateData.TypeId)
                    return FunctionBlockTemplate.CreateFunctionBlockTemplate(initializer);
                else if (typeId == TechnologicalDataBlockData.TypeId)
                    return DataBlock.CreateDataBlock(initializer);
                else
                    return new Block(initializer);
            }
        }
    }
}
