/*
 * GoToRWItem turns one GoToXRefPair into a read-only row of the GoTo grid. The constructor
 * resolves the ident by RefId through the referencing block's ident manager, while it is
 * registered for reading, and fixes the row's name, tag address and cross-reference location.
 * After that, GetStringAttribute and GetTooltip serve column texts by attribute id, reading the
 * block's attribute sets again on each call. Details and its tooltip find the network by mapping
 * the location's NetId onto the block's ordered source objects, unless GetGraphLocationString
 * supplies a location text for the two block languages it checks.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.Visitor;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;
using System.Globalization;
using Siemens.Automation.Common.ResourceManager;
using System.Collections;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess
{
    /// <summary>
    ///  This class is the data type component for the GoTo table.
    /// </summary>
    internal class GoToRWItem : IDomainGridObject
    {
        /// <summary>
        /// Map from compile unit RefID to its data and position. It is rebuilt on every read of
        /// CompileUnits while Referencer is set; otherwise that read returns the last map built, or
        /// null if none was ever built.
        /// </summary>
        private Dictionary<int, CompileUnitInfo> m_CompileUnits;
        /// <summary>
        /// Block that contains the access; the block columns, the tooltips and the network lookup
        /// all read their data from it.
        /// </summary>
        private ICoreObject m_Referencer;
        /// <summary>
        /// Text of the "Tag" column, fixed at construction by GetName.
        /// </summary>
        private readonly string m_Name;
        /// <summary>
        /// Logical address of the accessed tag, shown as the "Tag" tooltip; empty unless the ident
        /// is a simple access to a tag that has an address.
        /// </summary>
        private readonly string m_Address;
        private readonly int m_RefId;

        /// <summary>
        /// Location derived by IdentHelpers from the ident, NetId and UId; its NetId selects the
        /// network and its AccessKind fills the "AccessKind" column.
        /// </summary>
        private CrossRefLocation m_XRefLocation;
        private ResourceManager m_GoToRWAccessResourceManager;     
        private IWorkingContext m_WorkingContext;
        /// <summary>
        /// Created on first use from the resource base name in this assembly and then reused;
        /// Details reads the "Network" label from it.
        /// </summary>
        internal ResourceManager GoToRWAccessResourceManager
        {
            get
            {
                if (this.m_GoToRWAccessResourceManager==null)
                {
                    this.m_GoToRWAccessResourceManager = 
                        new ResourceManager(
                        "Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess.RWAccessResource", this.GetType().Assembly);
                }
                return this.m_GoToRWAccessResourceManager;
            }
        }

        public CrossRefLocation XRefLocation
        {
            get { return m_XRefLocation; }
            set { m_XRefLocation = value; }
        }

        public ICoreObject Referencer
        {
            get
            {
                return m_Referencer;
            }
            set
            {
                m_Referencer = value;
            }
        }



        /// <summary>
        /// Builds the map by walking the block's source objects in position order. Objects without
        /// compile unit data are skipped but still advance the index, so sources [A with RefID 7, B
        /// without data, C with RefID 9] give 7→0 and 9→2. A repeated RefID makes Dictionary.Add
        /// throw.
        /// </summary>
        private Dictionary<int, CompileUnitInfo> CompileUnits
        {
            get
            {
                if (Referencer != null)
                {
                    m_CompileUnits = new Dictionary<int, CompileUnitInfo>();
                    var linkedObjects = Referencer.GetLinkedObjects(Siemens.Automation.DomainModel.FunctionalObjectData.Sources, GetLinkedObjectsFlags.OrderByPosition);
                    if (linkedObjects != null)
                    {
                        if (linkedObjects.Count > 0)
                        {
                            for (int i = 0; i < linkedObjects.Count; i++)
                            {
                                ICompileUnitData cuAttr = linkedObjects[i].GetAttributeSet(typeof(ICompileUnitData)) as ICompileUnitData;
                                if (cuAttr != null)
                                {
                                    m_CompileUnits.Add(cuAttr.RefID, new CompileUnitInfo(cuAttr, i));
                                }
                            }
                        }
                        // The linked object collection is disposed only after every entry has been
                        // read, and only when it was returned.
                        linkedObjects.Dispose();
                    }
                }

                return m_CompileUnits;
            }
        }

        public int RefId
        {
            get { return m_RefId; }
        }

        /// <summary>
        /// Block type name and number joined with no separator; empty when the block has no general
        /// source data. Referencer must be non-null, or the attribute lookup fails before the
        /// check.
        /// </summary>
        public string BlockAddress
        {
            get
            {
                IGeneralBlockSourceData generalBlockSourceData = Referencer.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (generalBlockSourceData != null)
                    return generalBlockSourceData.BlockType.ToString() + generalBlockSourceData.Number.ToString();
                else
                    return "";
            }
        }

        public string BlockName
        {
            get
            {
                ICoreAttributes coreAttr = Referencer.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                if (coreAttr != null)
                    return coreAttr.Name;
                else
                    return "";
            }
        }
        /// <summary>
        /// Prefers the graph location text; otherwise uses the "Network" label plus the one-based
        /// network index. It stays empty when the NetId matches no compile unit, because
        /// GetCompileUnit then returns 0.
        /// </summary>
        public string Details
        {
            get
            {
                string result = string.Empty;
                string locString = GetGraphLocationString(Referencer, this.XRefLocation);
                if (!string.IsNullOrEmpty(locString))
                {
                    result = locString;
                }
                else
                {
                    ICompileUnitData cuData;
                    int cuIdx = GetCompileUnit(Referencer, this.XRefLocation.NetId, out cuData);
                    if (cuIdx > 0)
                    {
                        result = GoToRWAccessResourceManager.GetString("Network") + " " + cuIdx.ToString();
                    }
                    
                }
                return result;
            }
        }

        public string Language
        {
            get
            {
                IGeneralBlockSourceData generalBlockSourceData = Referencer.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (generalBlockSourceData!=null)
                    return generalBlockSourceData.BlockLanguage.ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// The ident manager stays registered for reading only inside the using block, so the ident
        /// is resolved and its name and address are taken there. A RefId with no ident aborts
        /// construction with CrossRefException.
        /// </summary>
        internal GoToRWItem(GoToXRefPair xRefPair, IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            m_Referencer = xRefPair.Referencer;
            m_RefId = xRefPair.RefId;
            IIdentManagerExternal iim = IdentHelpers.GetIdentManager(
                Referencer);
            using (iim.Register(IdentManagerRegisterMode.Read | IdentManagerRegisterMode.CleanupOnDispose))
            {
                IIdent localIdent = iim.Get(xRefPair.RefId);
                if (localIdent == null)
                {
                    throw new CrossRefException("Ident with refId " + xRefPair.RefId + " not found.");
                }

                var refLocation = xRefPair.IdentXRefLocation;
                // Replaces the pair's raw location with one derived from the resolved ident.
                m_XRefLocation = IdentHelpers.GetXRefLocation(localIdent, refLocation.NetId, refLocation.UId);

                m_Name = GetName(localIdent);
                m_Address = GetLogicalAddress(localIdent);
            }
        }

        #region IDomainGridObject Members

        /// <summary>
        /// Every row and attribute is reported read-only, and the row has no child structure.
        /// </summary>
        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Delete()
        {
            throw new NotImplementedException();
        }

        public long ErrorState
        {
            get { return 0; }
        }

        public object GetAttribute(string attributeId)
        {
            throw new NotImplementedException();
        }

        public long GetAttributeState(string attributeId)
        {
            return 0;
        }

        public Type GetAttributeType(string attributeId)
        {
            throw new NotImplementedException();
        }

        public IDomainGridObjectCollection GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unknown attribute ids yield an empty string. The block columns and Details are
        /// recomputed from the block on each call, while Tag and AccessKind come from values fixed
        /// at construction.
        /// </summary>
        public string GetStringAttribute(string attributeId)
        {
            switch (attributeId)
            {
                case "Tag": return m_Name;
                case "BlockAddress": return BlockAddress;
                case "BlockName": return BlockName;
                case "Details": return Details;
                case "AccessKind" : return this.m_XRefLocation.AccessKind.ToString();
                case "Language": return Language;

                default: return string.Empty;
            }
        }

        public IList GetSupportedAttributeValues(string attributeId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Both block columns share the block title tooltip, and the Details tooltip carries the
        /// network comment prefixed by the block. Ids not listed return a fixed placeholder text
        /// rather than an empty string.
        /// </summary>
        public string GetTooltip(string attributeId)
        {
            switch (attributeId)
            {
                case "Tag": return m_Address;
                case "BlockAddress": return GetBlockTitle();
                case "BlockName": return GetBlockTitle();
                case "Details": return GetCompileUnitComment();
                case "AccessKind": return string.Empty;
                default: return "tooltip not implemented yet";
            }

        }

        public object Id
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsAttributeReadOnly(string attributeId)
        {
            return true;
        }

        public bool IsAttributeSupported(string attributeId)
        {
            return true;
        }

        public bool IsCategory
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsEmptyRow
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsRoot
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsStructureReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsStructured
        {
            get { return false; }
        }

        public IDomainGridObject ParentItem
        {
            get { throw new NotImplementedException(); }
        }

        public void SetAttribute(string attributeId, object value)
        {
            throw new NotImplementedException();
        }

        public void SetAttributeState(string attributeId, long state)
        {
            throw new NotImplementedException();
        }

        public void SetStringAttribute(string attributeId, string value)
        {
            throw new NotImplementedException();
        }

        public void SetTooltip(string attributeId, string tooltipText)
        {
            throw new NotImplementedException();
        }          

        public string GetCascadedTooltip(string attributeId)
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Always returns true with the ident's Display text, so a caller's success branch is
        /// always taken.
        /// </summary>
        private static bool GetLexicalIdentString(IIdent ident, out StringBuilder sb)
        {
            sb = new StringBuilder(ident.Display());
            return true;
        }

        /// <summary>
        /// Stores the given block as Referencer, which the callers pass unchanged, and then looks
        /// NetId up in a freshly built map. The stored zero-based position is returned plus one, so
        /// position 2 yields 3 and 0 means not found, with compileUnitData set to null.
        /// </summary>
        private int GetCompileUnit(ICoreObject referencer, int netId, out ICompileUnitData compileUnitData)
        {
            this.Referencer = referencer;
            CompileUnitInfo info;
            if (this.CompileUnits.TryGetValue(netId, out info))
            {
                compileUnitData = info.CompileUnitData;
                return info.CompileUnitIndex + 1;
            }

            compileUnitData = null;
            return 0;
        }

        private string GetCompileUnitComment()
        {
            StringBuilder stb = new StringBuilder();
            ICompileUnitData cuData;
            int cuIdx = GetCompileUnit(Referencer, XRefLocation.NetId, out cuData);
            

            // For a found network, the comment is taken from the network object's core attributes,
            // but only when that object also carries compile unit comment data.
            if (cuIdx > 0)
            {
                ICoreAttributes cuCoreAttributes = cuData.CoreObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                
                ICompileUnitCommentData cuCommentAttr = cuData.CoreObject.GetAttributeSet(typeof(ICompileUnitCommentData)) as ICompileUnitCommentData;
                if (cuCommentAttr != null)
                {
                    CultureInfo language = cuData.CoreObject.Context.DefaultLanguage;
                    if (cuCoreAttributes != null && cuCoreAttributes.Comment != null)
                    {
                        // The comment is read in the default language of the network's context; if
                        // that is null, the language from the context of the attributes' own
                        // object is used.
                        string comment = language!=null ? cuCoreAttributes.Comment[language] : cuCoreAttributes.Comment[cuCoreAttributes.CoreObject.Context.DefaultLanguage];
                        if (!string.IsNullOrEmpty(comment))
                        {
                            stb.AppendFormat(" ({0})", comment);
                        }
                    }
                }
                // When block source data exists, the result is the block type name, number, a
                // space and the " (comment)" part. Without a comment, it ends in a single trailing
                // space.
                IGeneralBlockSourceData generalBlockSourceData = Referencer.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
                if (generalBlockSourceData != null)
                    return generalBlockSourceData.BlockType.ToString("G") + generalBlockSourceData.Number.ToString() + " " + stb.ToString();
            }
            
            // Reached when the NetId is not found, which gives an empty string, or when the block
            // has no source data, which gives only the comment part.
            return stb.ToString();            
        }

        /// <summary>
        /// Used to determine the correct location string for a block content.
        /// </summary>
        /// <param name="parentBlock">The referencing block.</param>
        /// <param name="xRefLoc">The attacking cross reference location.</param>
        /// <returns>The override location string or an empty string.</returns>
        private string GetGraphLocationString(ICoreObject parentBlock, CrossRefLocation xRefLoc)
        {
            string result = string.Empty;

            // Only a block exposing the block service as a code block, in one of the two compared
            // languages, gets a provider text. Any other block yields an empty string, and Details
            // then falls back to the network number.
            if (parentBlock is Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector)
            {
                var blsBlockData = ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector)parentBlock).GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as Siemens.Welrator.PlcLanguages.BlockLogic.ICodeBlock;
                if (blsBlockData != null)
                {
                    if (blsBlockData.Language == (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)((int)(Siemens.Welrator.Lang.BlockHandling.DOLInternal.ProgrammingLanguageInternal.CFC)) ||
                        blsBlockData.Language == (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage)((int)(Siemens.Welrator.Lang.BlockHandling.DOLInternal.ProgrammingLanguageInternal.AWL_collaborative2)))
                    {
                        // The code block's ident manager is held for reading while the provider
                        // resolves NetId and UId into text.
                        using (blsBlockData.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Read))
                        {
                            // The provider is loaded through the working context on every call;
                            // nothing is cached.
                            var xrefLocationProvider = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade.Instance.LoadDlc<Siemens.Welrator.PlcLanguages.CrossReference.IXRefLocationTextByBlockProvider>(m_WorkingContext, "GraphBlockLogic.GraphXRefLocationProvider");

                            result = 
                                xrefLocationProvider.GetLocationUIText(blsBlockData, xRefLoc.NetId, xRefLoc.UId).ToString();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Produces "&lt;type&gt;&lt;number&gt; (&lt;comment&gt;)". With no comment it gives the
        /// type and number plus a trailing space, and with no block source data only "
        /// (&lt;comment&gt;)" or an empty string.
        /// </summary>
        private string GetBlockTitle()
        {
            string titleString = string.Empty;
            ICoreAttributes coreAttr = Referencer.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
            CultureInfo language = Referencer.Context.DefaultLanguage;            
            
            if (coreAttr != null && coreAttr.Comment != null)
            {
                // The same language fallback as the network comment: a null context default
                // language switches to the context of the attribute set's own object.
                String comment = language!=null ? coreAttr.Comment[language] : coreAttr.Comment[coreAttr.CoreObject.Context.DefaultLanguage];
                if (!String.IsNullOrEmpty(comment))
                {
                    titleString += " (" + comment + ")";
                }
            }
            IGeneralBlockSourceData generalBlockSourceData = Referencer.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;
            if (generalBlockSourceData!=null)
            titleString = generalBlockSourceData.BlockType.ToString("G") + generalBlockSourceData.Number.ToString() + " " + titleString;
            return titleString;
        }


        /// <summary>
        /// Only a simple access whose tag reference exists and carries a tag address yields an
        /// address; every other case yields an empty string.
        /// </summary>
        private string GetLogicalAddress(IIdent ident)
        {
            if (ident is ISimpleAccess)
            {
                ICoreObject tag = ((ISimpleAccess)ident).TagRef;
                if (tag == null)
                    return string.Empty;
                else
                {
                    Siemens.Automation.DomainModel.ITagAddress tagAddress = tag.GetAttributeSet(typeof(Siemens.Automation.DomainModel.ITagAddress)) as Siemens.Automation.DomainModel.ITagAddress;
                    if (tagAddress == null)
                        return string.Empty;
                    else
                        return tagAddress.LogicalAddress;
                }
            }
            return string.Empty;       
        }

        /// <summary>
        /// Global accesses always use the Display text. Other idents use Name and fall back to
        /// Display only when the name is empty and the ident is a structured tag access.
        /// </summary>
        private static string GetName(IIdent ident)
        {
            if (ident is IGlobalAccess)
            {
                StringBuilder sb;
                if (GetLexicalIdentString(ident, out sb))
                    return sb.ToString();
            }
            else
            {
                string name = ident.Name;
                StringBuilder sb;
                if (string.IsNullOrEmpty(name) && ident is Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess && 
                        GetLexicalIdentString(ident, out sb))
                    return sb.ToString();
                else
                    return name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Pairs a compile unit's data with its zero-based position among all source objects of the
        /// block, counting objects that carry no compile unit data.
        /// </summary>
        private sealed class CompileUnitInfo
        {
            private readonly ICompileUnitData m_CompileUnitData;
            private readonly int m_CompileUnitIndex;

            public CompileUnitInfo(ICompileUnitData compileUnitData, int compileUnitIndex)
            {
                m_CompileUnitData = compileUnitData;
                m_CompileUnitIndex = compileUnitIndex;
            }

            public ICompileUnitData CompileUnitData
            {
                get { return m_CompileUnitData; }
            }

            public int CompileUnitIndex
            {
                get { return m_CompileUnitIndex; }
            }
        }
    }
}
