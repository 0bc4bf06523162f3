/*
 * Supplies the cells of one row in the resources grid: either a summary row for a whole category
 * (OB, FC, FB, DB, UDT, SMC, tags) or a row for a single block or data type. The row type passed
 * to the constructor decides every answer. Summary rows read totals and the compiled and
 * structured flags from the factory's root collection, while single-object rows read the sizes
 * stored in their own properties. The helpers near the end read sizes from the business-logic
 * object: CollectIecplObjectLoadMemory stores its result in LoadMemory, while the work and
 * retentive helpers only return theirs. The grid then asks this row for strings, states, tooltips
 * and children by attribute id.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Resources;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.InfrastructureInterfaces;
using Siemens.Automation.FrameApplication.InteractionServiceInterfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.Hwcn.Itf;
using Siemens.Welrator.Lang.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView;
using System;
using System.Windows.Forms;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal sealed class ResourcesItem : ResourcesGridObjectBase
    {
        /// <summary>
        /// Looked up again on every access by passing CoreIecplObject to TryGetBusinessLogic. The
        /// methods below copy it to a local or test it for null first, because a row may have no
        /// business-logic object behind it.
        /// </summary>
        internal IIECPLObject IecplObjectBL
        {
            get
            {
                return TryGetBusinessLogic(CoreIecplObject);
            }
        }
        /// <summary>
        /// Sizes for a single-object row. They all start at 0 and change only through the
        /// properties below. GetStringAttribute and GetTooltip read them only for OB, FC, FB, DB,
        /// UDT and SMC row types, while summary rows take their totals from the root collection
        /// instead.
        /// </summary>
        private long m_LoadMemory;
        private long m_WorkMemory;
        private long m_DataWorkMemory;
        private long m_RetentiveMemory;
        private long m_DBRetentiveMemory;
        private long m_SmcWeight;
        private long m_SmcExtWeight;
        private long m_SMCRetentiveMemory;

        /// <summary>
        /// Localized labels for the Objects column of summary rows. They are created once per type
        /// from ResourcesGridResource and turned into text with ToString on each call.
        /// </summary>
        private static readonly MultiLanguageString
           m_MlStringDataType =
               new MultiLanguageString(
                   "Datatype", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringPLCTags =
                new MultiLanguageString(
                    "PLCTags", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringOB =
                new MultiLanguageString(
                    "OB", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringFC =
                new MultiLanguageString(
                    "FC", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringFB =
                new MultiLanguageString(
                    "FB", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringDB =
                new MultiLanguageString(
                    "DB", typeof(ResourcesGridResource));
        private static readonly MultiLanguageString
            m_MlStringSMC =
                new MultiLanguageString(
                    "SMC", typeof(ResourcesGridResource));

        /// <summary>
        /// Memory size in Bytes required by this block for loading code and data.
        /// </summary>
        internal long LoadMemory
        {
            get
            {
                return this.m_LoadMemory;
            }
            set
            {
                this.m_LoadMemory = value;
            }
        }

        /// <summary>
        /// Memory size in Bytes required by this block while executing code
        /// </summary>
        internal long WorkMemory
        {
            get
            {
                return this.m_WorkMemory;
            }
            set
            {
                this.m_WorkMemory = value;
            }
        }

        /// <summary>
        /// Memory size in Bytes required by this block while using data.
        /// </summary>
        internal long DataWorkMemory
        {
            get
            {
                return this.m_DataWorkMemory;
            }
            set
            {
                this.m_DataWorkMemory = value;
            }
        }

        /// <summary>
        /// Retentive memory size in Bytes used by this block.
        /// </summary>
        internal long RetentiveMemory
        {
            get
            {
                return this.m_RetentiveMemory;
            }
            set
            {
                this.m_RetentiveMemory = value;
            }
        }

        /// <summary>
        /// Retentive memory size in Bytes used by the data of this block.
        /// </summary>
        internal long DBRetentiveMemory
        {
            get
            {
                return this.m_DBRetentiveMemory;
            }
            set
            {
                this.m_DBRetentiveMemory = value;
            }
        }

        /// <summary>
        /// Shown in the Retentive column of SMC rows; DB rows show DBRetentiveMemory instead.
        /// </summary>
        internal long SMCRetentiveMemory
        {
            get { return this.m_SMCRetentiveMemory; }
            set { this.m_SMCRetentiveMemory = value; }
        }

        /// <summary>
        /// Shown in the SMCWeight column of SMC rows. When it is 0 or below, a single-object row
        /// qualifies for the BlockCompile tooltip.
        /// </summary>
        internal long SmcWeight
        {
            get
            {
                return this.m_SmcWeight;
            }
            set
            {
                this.m_SmcWeight = value;
            }
        }

        /// <summary>
        /// Shown in the SMCExtWeight column of SMC rows; unlike SmcWeight, it plays no part in the
        /// tooltip test.
        /// </summary>
        internal long SmcExtWeight
        {
            get
            {
                return this.m_SmcExtWeight;
            }
            set
            {
                this.m_SmcExtWeight = value;
            }
        }
        /// <summary>
        /// The row type fixed here selects the branch taken in every override. The factory supplies
        /// the root collection, the icons and the resource manager that those overrides use.
        /// </summary>
        internal ResourcesItem(ResourcesConstants.RowTypes resourceType,
                               ResourcesFactory factory)
            : base(resourceType, factory)
        {

        }

        /// <summary>
        /// Only the Block attribute yields a value, which is an icon fetched through the factory
        /// for the underlying object. Any other id, or a row with no CoreIecplObject, returns null.
        /// </summary>
        public override object GetAttribute(string attributeId)
        {
            object mRet = null;
            if (attributeId == "Block" &&
              CoreIecplObject != null)
            {
                mRet = ResourcesFactory.GetIcon(attributeId, CoreIecplObject);
            }

            return mRet;
        }

        /// <summary>
        /// Maps the row type and attribute id to a state number. Single-object rows answer 1 for
        /// any id, and summary rows answer 3 for the eight listed ids. Every other case gets -1,
        /// such as a summary row asked for Block or a row type in neither list.
        /// </summary>
        public override long GetAttributeState(string attributeId)
        {
            if (m_ResourceType == ResourcesConstants.RowTypes.OB ||
             m_ResourceType == ResourcesConstants.RowTypes.FC ||
             m_ResourceType == ResourcesConstants.RowTypes.FB ||
             m_ResourceType == ResourcesConstants.RowTypes.DB ||
             m_ResourceType == ResourcesConstants.RowTypes.UDT ||
                m_ResourceType == ResourcesConstants.RowTypes.SMC)
            {
                return 1;
            }

            if (m_ResourceType == ResourcesConstants.RowTypes.OBRow ||
              m_ResourceType == ResourcesConstants.RowTypes.FCRow ||
              m_ResourceType == ResourcesConstants.RowTypes.FBRow ||
              m_ResourceType == ResourcesConstants.RowTypes.DBRow ||
              m_ResourceType == ResourcesConstants.RowTypes.UDTRow ||
              m_ResourceType == ResourcesConstants.RowTypes.TagsRow ||
                 m_ResourceType == ResourcesConstants.RowTypes.SMCRow)
            {
                if (attributeId == "Objects" ||
                  attributeId == "Retentive" ||
                  attributeId == "LoadMemory" ||
                  attributeId == "WorkMemory" ||
                  attributeId == "CodeWorkMemory" ||
                  attributeId == "DataWorkMemory" ||
                  attributeId == "SMCWeight" ||
                  attributeId == "SMCExtWeight")
                {
                    return 3;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the cell text for a column. Objects gives a label or a block name, and the
        /// memory and weight columns give formatted sizes. Any pairing of column and row type that
        /// is not handled leaves its inner switch and reaches the final null.
        /// </summary>
        public override string GetStringAttribute(string attributeId)
        {
            // The root collection holds the category totals and the AreAll...Compiled and
            // Is...Structured flags used by the summary-row branches.
            ResourcesCollection rc = ResourcesFactory.ResourcesRootCollection;
            switch (attributeId)
            {
                case "Objects":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.OBRow:
                            return m_MlStringOB.ToString();
                        case ResourcesConstants.RowTypes.FCRow:
                            return m_MlStringFC.ToString();
                        case ResourcesConstants.RowTypes.FBRow:
                            return m_MlStringFB.ToString();
                        case ResourcesConstants.RowTypes.DBRow:
                            return m_MlStringDB.ToString();
                        case ResourcesConstants.RowTypes.SMCRow:
                            return m_MlStringSMC.ToString();
                        case ResourcesConstants.RowTypes.UDTRow:
                            return m_MlStringDataType.ToString();
                        case ResourcesConstants.RowTypes.TagsRow:
                            return m_MlStringPLCTags.ToString();
                        case ResourcesConstants.RowTypes.OB:
                        case ResourcesConstants.RowTypes.FB:
                        case ResourcesConstants.RowTypes.FC:
                        case ResourcesConstants.RowTypes.DB:
                        case ResourcesConstants.RowTypes.UDT:
                        case ResourcesConstants.RowTypes.SMC:
                            // Single-object rows show their name and bracketed address instead of
                            // a category label.
                            return GetBlockName();
                    }
                    break;
                case "LoadMemory":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.OBRow:
                            // Summary rows pass the category total together with whether that
                            // whole category is compiled. The last argument is "?" when
                            // IsStructured holds for this row and "-" otherwise, so an OB summary
                            // with structured OBs passes "?".
                            return GetByteRepresentingString(
                                rc.UsedOBLoadMemory,
                                rc.AreAllOBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FCRow:
                            return GetByteRepresentingString(
                                rc.UsedFCLoadMemory,
                                rc.AreAllFCsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FBRow:
                            return GetByteRepresentingString(
                                rc.UsedFBLoadMemory,
                                rc.AreAllFBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.DBRow:
                            return GetByteRepresentingString(
                                rc.UsedDBLoadMemory,
                                rc.AreAllDBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.SMCRow:
                            return GetByteRepresentingString(
                                rc.UsedSMCLoadMemory,
                                rc.AreAllSmcDBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.UDTRow:
                            return GetByteRepresentingString(
                                rc.UsedUDTLoadMemory,
                                rc.AreAllUDTsCompiled, false, rc.IsClassicPlc ? string.Empty : (IsStructured ? "?" : "-"));
                        case ResourcesConstants.RowTypes.TagsRow:
                            // Tags have no compiled flag, so this uses the three-argument overload
                            // with "-".
                            return GetByteRepresentingString(
                                rc.UsedTagsLoadMemory, false, "-");
                        case ResourcesConstants.RowTypes.OB:
                        case ResourcesConstants.RowTypes.FB:
                        case ResourcesConstants.RowTypes.FC:
                        case ResourcesConstants.RowTypes.DB:
                        case ResourcesConstants.RowTypes.SMC:
                            // Single-object rows pass their own stored size with true and "?". The
                            // UDT row below differs only in passing an empty string on a classic
                            // PLC.
                            return GetByteRepresentingString(
                                LoadMemory, true, "?");
                        case ResourcesConstants.RowTypes.UDT:
                            return GetByteRepresentingString(
                                LoadMemory, true, rc.IsClassicPlc ? string.Empty : "?");
                    }
                    break;
                case "WorkMemory":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.OB:
                        case ResourcesConstants.RowTypes.FB:
                        case ResourcesConstants.RowTypes.FC:
                        case ResourcesConstants.RowTypes.DB:
                        case ResourcesConstants.RowTypes.SMC:
                            return GetByteRepresentingString(
                                WorkMemory, true, "?");
                        case ResourcesConstants.RowTypes.OBRow:
                            return GetByteRepresentingString(
                                rc.UsedOBWorkMemory, rc.AreAllOBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FCRow:
                            return GetByteRepresentingString(
                                rc.UsedFCWorkMemory, rc.AreAllFCsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FBRow:
                            return GetByteRepresentingString(
                                rc.UsedFBWorkMemory, rc.AreAllFBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.SMCRow:
                            // DB and SMC summaries also need a nonzero total to pass "?". With
                            // IsStructured true but a total of 0, the choice falls to "-".
                            return GetByteRepresentingString(
                                rc.UsedSMCWorkMemory, rc.AreAllSmcDBsCompiled, false, (IsStructured && rc.UsedSMCWorkMemory != 0) ? "?" : "-");
                        case ResourcesConstants.RowTypes.DBRow:
                            return GetByteRepresentingString(
                                rc.UsedDBWorkMemory, rc.AreAllDBsCompiled, false, (IsStructured && rc.UsedDBWorkMemory != 0) ? "?" : "-");
                    }
                    break;
                // Code work memory reuses the WorkMemory totals for OB, FC and FB summary rows and
                // the WorkMemory property for OB, FB and FC rows. DB, SMC and UDT rows of either
                // kind get null here.
                case "CodeWorkMemory":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.OB:
                        case ResourcesConstants.RowTypes.FB:
                        case ResourcesConstants.RowTypes.FC:
                            // Unlike in the WorkMemory column, single blocks pass "-" here rather
                            // than "?".
                            return GetByteRepresentingString(
                                WorkMemory, true, "-");
                        case ResourcesConstants.RowTypes.OBRow:
                            return GetByteRepresentingString(
                                rc.UsedOBWorkMemory, rc.AreAllOBsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FCRow:
                            return GetByteRepresentingString(
                                rc.UsedFCWorkMemory, rc.AreAllFCsCompiled, false, IsStructured ? "?" : "-");
                        case ResourcesConstants.RowTypes.FBRow:
                            return GetByteRepresentingString(
                                rc.UsedFBWorkMemory, rc.AreAllFBsCompiled, false, IsStructured ? "?" : "-");
                    }
                    break;
                case "DataWorkMemory":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.DBRow:
                            return GetByteRepresentingString(
                                rc.UsedDBWorkMemory, rc.AreAllDBsCompiled, false, (IsStructured && rc.UsedDBWorkMemory != 0) ? "?" : "-");
                        case ResourcesConstants.RowTypes.SMCRow:
                            return GetByteRepresentingString(
                                rc.UsedSMCWorkMemory, rc.AreAllSmcDBsCompiled, false, (IsStructured && rc.UsedSMCWorkMemory != 0) ? "?" : "-");
                        case ResourcesConstants.RowTypes.DB:
                        case ResourcesConstants.RowTypes.SMC:
                            return GetByteRepresentingString(
                                DataWorkMemory, true, "?");
                    }
                    break;
                // Retentive sizes exist only for DB, SMC and tags. Summary rows and the SMC row
                // pass an empty last argument, and the single DB row passes "?". OB, FB, FC and
                // UDT rows get null.
                case "Retentive":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.SMCRow:
                            return GetByteRepresentingString(
                                rc.UsedSMCRetainMemory, true, "");
                        case ResourcesConstants.RowTypes.SMC:
                            return GetByteRepresentingString(
                                SMCRetentiveMemory, true, "");
                        case ResourcesConstants.RowTypes.DB:
                            return GetByteRepresentingString(
                                DBRetentiveMemory, true, "?");
                        case ResourcesConstants.RowTypes.DBRow:
                            return GetByteRepresentingString(
                                rc.UsedDBRetainMemory, true, "");
                        case ResourcesConstants.RowTypes.TagsRow:
                            return GetByteRepresentingString(
                                rc.UsedTagsRetainMemory, true, "");
                    }
                    break;
                case "SMCWeight":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.SMCRow:
                            // For SMC weights the last argument depends on IsStructured, which is
                            // false for an SMC single row, so that row always passes "-". The
                            // summary row passes "-" when SMC is structured and "?" when it is
                            // not.
                            return GetValueRepresentingString(
                                rc.UsedSmcWeight, true, IsStructured ? "-" : "?");
                        case ResourcesConstants.RowTypes.SMC:
                            return GetValueRepresentingString(
                                SmcWeight, true, IsStructured ? "?" : "-");
                    }
                    break;
                case "SMCExtWeight":
                    switch (m_ResourceType)
                    {
                        case ResourcesConstants.RowTypes.SMCRow:
                            return GetValueRepresentingString(
                                rc.UsedSmcExtWeight, true, IsStructured ? "-" : "?");
                        case ResourcesConstants.RowTypes.SMC:
                            return GetValueRepresentingString(
                                SmcExtWeight, true, IsStructured ? "?" : "-");
                    }
                    break;

            }

            // Reached for an unknown id, or for a row type that the chosen column does not list.
            return null;
        }

        /// <summary>
        /// Only the six expandable summary rows report a structured flag, taken from the root
        /// collection. Every other row type returns false, single-object rows included, so their
        /// IsStructured choices always take the second branch.
        /// </summary>
        public override bool IsStructured
        {
            get
            {
                ResourcesCollection rc = ResourcesFactory.ResourcesRootCollection;
                switch (m_ResourceType)
                {
                    case ResourcesConstants.RowTypes.OBRow:
                        return rc.IsOBStructured;
                    case ResourcesConstants.RowTypes.FCRow:
                        return rc.IsFCStructured;
                    case ResourcesConstants.RowTypes.FBRow:
                        return rc.IsFBStructured;
                    case ResourcesConstants.RowTypes.DBRow:
                        return rc.IsDBStructured;
                    case ResourcesConstants.RowTypes.UDTRow:
                        return rc.IsUDTStructured;
                    case ResourcesConstants.RowTypes.SMCRow:
                        return rc.IsSMCStructured;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Chooses a resource key that asks for compilation when sizes are missing, then looks that
        /// key up in the icon manager's resource manager. When no case matches, the key stays null
        /// and the method returns null.
        /// </summary>
        public override string GetTooltip(string attributeId)
        {
            // Without an icon manager there is no resource manager to read from, so no tooltip is
            // produced.
            if (ResourcesFactory.FrameInformation.IconManager == null)
            {
                return null;
            }
            string tooltipId = null;
            ResourcesCollection rc = ResourcesFactory.ResourcesRootCollection;
            switch (m_ResourceType)
            {
                case ResourcesConstants.RowTypes.OB:
                case ResourcesConstants.RowTypes.FB:
                case ResourcesConstants.RowTypes.FC:
                case ResourcesConstants.RowTypes.DB:
                case ResourcesConstants.RowTypes.UDT:
                case ResourcesConstants.RowTypes.SMC:
                    // A single-object row qualifies only for these five columns, and only when the
                    // value shown is 0 or below; Retentive and SMCExtWeight never qualify. For
                    // example, a LoadMemory of -1 on an FB row passes this test.
                    if ((attributeId == "LoadMemory" &&
                      LoadMemory <= 0) ||
                      (attributeId == "WorkMemory" &&
                      WorkMemory <= 0) ||
                      (attributeId == "CodeWorkMemory" &&
                      WorkMemory <= 0) ||
                      (attributeId == "DataWorkMemory" &&
                      DataWorkMemory <= 0) ||
                      (attributeId == "SMCWeight" &&
                      SmcWeight <= 0))
                    {
                        IIECPLObject iecplObjBL = IecplObjectBL;
                        // The hint is given when there is no business-logic object or when its
                        // change state is anything other than Undefined. An object in the
                        // Undefined state gets no tooltip.
                        if (iecplObjBL == null || iecplObjBL.CurrentChangeState != ChangeState.Undefined)
                        {
                            tooltipId =
                              "BlockCompile";
                        }
                    }
                    break;
                case ResourcesConstants.RowTypes.OBRow:
                    if (!rc.AreAllOBsCompiled)
                    {
                        tooltipId = "OBBlockCompile";
                    }
                    break;
                case ResourcesConstants.RowTypes.FCRow:
                    if (!rc.AreAllFCsCompiled)
                    {
                        tooltipId = "FCBlockCompile";
                    }
                    break;
                case ResourcesConstants.RowTypes.FBRow:
                    if (!rc.AreAllFBsCompiled)
                    {
                        tooltipId = "FBBlockCompile";
                    }
                    break;
                case ResourcesConstants.RowTypes.DBRow:
                    if (!rc.AreAllDBsCompiled)
                    {
                        tooltipId = "DBBlockCompile";
                    }
                    break;
                case ResourcesConstants.RowTypes.UDTRow:
                    if (!rc.AreAllUDTsCompiled)
                    {
                        tooltipId = "UDTDatatypeCompile";
                    }
                    break;
                case ResourcesConstants.RowTypes.SMCRow:
                    if (!rc.AreAllSmcDBsCompiled)
                    {
                        tooltipId = "SMCBlockCompile";
                    }
                    break;
                // The used row asks for a full compile when any one of the six categories is not
                // completely compiled.
                case ResourcesConstants.RowTypes.UsedRow:
                    if (!rc.AreAllDBsCompiled || !rc.AreAllFBsCompiled ||
                              !rc.AreAllFCsCompiled || !rc.AreAllOBsCompiled ||
                              !rc.AreAllUDTsCompiled || !rc.AreAllSmcDBsCompiled)
                    {
                        tooltipId = "AllCompile";
                    }
                    break;
            }

            if (tooltipId != null)
            {
                // ResourceManager.GetString returns null for a key it does not hold, and that null
                // is passed straight back.
                System.Resources.ResourceManager mgr = ResourcesFactory.
                  FrameInformation.IconManager.ResourcesResourceManager;
                return mgr.GetString(tooltipId);
            }

            return null;
        }

        /// <summary>
        /// Only the six category summary rows expand. Each call builds a fresh ResourcesCollection
        /// for that level in the factory's working context, and every other row type returns null,
        /// so it has no children.
        /// </summary>
        public override IDomainGridObjectCollection GetChildren(
          string policy, IDomainGridObjectCollectionContext collContext)
        {
            string childLevel = null;
            switch (m_ResourceType)
            {
                case ResourcesConstants.RowTypes.OBRow:
                    childLevel = "OB";
                    break;
                case ResourcesConstants.RowTypes.FCRow:
                    childLevel = "FC";
                    break;
                case ResourcesConstants.RowTypes.FBRow:
                    childLevel = "FB";
                    break;
                case ResourcesConstants.RowTypes.DBRow:
                    childLevel = "DB";
                    break;
                case ResourcesConstants.RowTypes.UDTRow:
                    childLevel = "UDT";
                    break;
                case ResourcesConstants.RowTypes.SMCRow:
                    childLevel = "SMC";
                    break;
                default:
                    return null;
            }

            ResourcesCollection mRet = new ResourcesCollection(
              ResourcesFactory, childLevel, ResourcesFactory.WorkingContext);
            return mRet;
        }

        /// <summary>
        /// Builds the address from the type text given by InternalUtilities.AsString followed by
        /// the block number, all inside square brackets. For block number 5 the result is the type
        /// text and 5 between brackets. Data types, and rows without a business-logic object, get
        /// an empty string.
        /// </summary>
        private string GetBlockAddress()
        {
            string blockAddress = string.Empty;
            if (IecplObjectBL != null)
            {
                if (IecplObjectBL.Blocktype != Lang.Types.DOLExternal.TypeSystem.BlockClass.DataType)
                {
                    blockAddress = "[" + InternalUtilities.AsString(IecplObjectBL.Blocktype)
                       + IecplObjectBL.Number.ToString() + "]";
                }
            }
            return blockAddress;
        }

        /// <summary>
        /// Stores the object's load memory in LoadMemory and reports whether there was an object to
        /// read. It returns true even when every source still gives 0 or less.
        /// </summary>
        internal bool CollectIecplObjectLoadMemory()
        {
            IIECPLObject iecplObjBL = IecplObjectBL;
            if (iecplObjBL == null)
                return false;

            LoadMemory = OMSUtilities.GetLoadMemorySize(iecplObjBL);

            // When OMSUtilities gives 0 or less, the size comes from another source: a cached size
            // while a make context is active, and otherwise the object's own GetLoadMemoryLength.
            if (LoadMemory <= 0)
            {
                if (Lang.Make.MakeContextAccess.IsActive)
                    LoadMemory = OMSUtilities.CacheLoadMemorySize(iecplObjBL, true);
                else
                    LoadMemory = iecplObjBL.GetLoadMemoryLength();
            }

            return true;
        }

        /// <summary>
        /// Returns -1 when there is no business-logic object, 0 for a block whose IsBasicTOBlock is
        /// set, and otherwise the object's GetWorkMemoryLength. The caller decides where to store
        /// the result.
        /// </summary>
        internal long GetIecplObjectWorkMemory()
        {
            long workMemory = -1;
            if (IecplObjectBL != null)
            {
                IBlock block = IecplObjectBL as IBlock;
                // The as-cast gives null for objects that are not IBlock, and those go straight to
                // GetWorkMemoryLength.
                if (block != null && block.IsBasicTOBlock)
                {
                    return 0;
                }

                workMemory = IecplObjectBL.GetWorkMemoryLength();
            }
            return workMemory;
        }

        /// <summary>
        /// Returns -1 when there is no business-logic object, and otherwise the object's
        /// GetRetentiveMemoryLength.
        /// </summary>
        internal long GetIecplObjectRetentiveMemory()
        {
            long retentiveMemory = -1;
            if (IecplObjectBL != null)
            {
                retentiveMemory = IecplObjectBL.GetRetentiveMemoryLength();
            }

            return retentiveMemory;
        }

        /// <summary>
        /// Joins the name, a space and the address, so a data type's text ends in a trailing space.
        /// A row with no object shows an empty string.
        /// </summary>
        private string GetBlockName()
        {
            if (IecplObjectBL != null)
            {
                string blockAddress = GetBlockAddress();
                return (IecplObjectBL.Name + " " + blockAddress);
            }
            return string.Empty;
        }
    }
}
