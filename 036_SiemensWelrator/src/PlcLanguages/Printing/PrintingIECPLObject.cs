/*
 * Prints a block's header as a table with two column groups, and can hand extra content to a
 * printing extension chosen per object. PrintHeader turns the payload into a core object and
 * builds HeaderData from its core attributes. FillFromBlockLogic then overwrites those values with
 * block-logic data, unit access and graph properties, and GetTable builds the single-row table
 * that gets added to the document. Attach finds the metadata of every DLC implementing
 * IIecplClientPrintingExtension, and PrintClientFooterExtension loads them and lets the single
 * responsible one print. Localized texts come from a resource manager loaded from the block editor
 * frame assembly and held through a weak reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Resources;
using System.Reflection;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.ObjectFrame.Extensions;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.Printing
{
	public class PrintingIECPLObject : PrintingGrid
    {
		#region Printing class

		/// <summary>
		/// Construction of a HeaderData-object from an Attribute container.
		/// </summary>
		public sealed class HeaderData
		{
            private readonly ICoreObject m_CoreObject;
            private readonly ICoreExtensionFacade m_CoreExtensionFacade;

			public string Name { get; set; }
			public string Number { get; set; }
			public string Autonumber { get; set; }
			public string Type { get; set; }
			public string Language { get; set; }

			public string Title { get; set; }
			public string Comment { get; set; }
			public string Author { get; set; }
			public string Version { get; set; }
			public string Family { get; set; }

			public string UserID { get; set; }
			public string UnitAccess { get; set; }
			public Dictionary<string, string> AdditionalData { get; }
            public HeaderData(ICoreObject coreObj, ICoreExtensionFacade coreExtensionFacade)
            {
                this.m_CoreObject = coreObj;
                this.m_CoreExtensionFacade = coreExtensionFacade;
                var coreAttr = this.m_CoreObject.GetCoreAttributes();
                var blockSourceAttribForBlockTypeInfo = this.m_CoreObject.GetAttributeSet<IGeneralBlockSourceData>();

                Name = coreAttr.Name;
                Number = string.Empty;
				// Uses the block type from the block source data when that attribute set exists;
				// otherwise it falls back to the core subtype string.
				Type = blockSourceAttribForBlockTypeInfo?.BlockType.ToString() ?? coreAttr.Subtype;
                Language = string.Empty;
                Title = string.Empty;
                // A missing comment becomes empty; otherwise the text in the context's default
                // language is taken.
                Comment = coreAttr.Comment == null ? string.Empty : coreAttr.Comment[coreObj.Context.DefaultLanguage];
                Author = coreAttr.Author;
                Version = coreAttr.Version;
                Family = string.Empty;
                UserID = string.Empty;
                UnitAccess = string.Empty;

                // Filled only by FillFromBlockLogic. GetTable reads its keys to decide which extra
                // columns and cells appear.
                AdditionalData = new Dictionary<string, string>();
            }

            public void FillFromBlockLogic()
            {
                var resMgr = PrintingIECPLObject.GetResManager();

                // Preset so that objects which are not IBlock still show the auto mode; the block
                // branch below overwrites it.
                Autonumber = resMgr.GetString("autonumber_mode_auto");

                var splElement = this.m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(this.m_CoreObject);
                if (splElement != null)
                {
                    // Only Unpublished and Published set a text. Any other qualifier, or no unit
                    // element, leaves UnitAccess empty and drops its column.
                    switch (splElement.AccessQualifier)
                    {
                        case Automation.DomainModel.UnitElementAccess.Unpublished:
                            UnitAccess = resMgr.GetString("unit_access_unpublished");
                            break;
                        case Automation.DomainModel.UnitElementAccess.Published:
                            UnitAccess = resMgr.GetString("unit_access_published");
                            break;
                    }
                }
				// For a block, every header field set in the constructor except Name and Type is
				// replaced with the block logic's values, so those values win over the core
				// attributes.
				if (IecplUtilities.GetIECPLObject(this.m_CoreObject) is IBlock blockLogic)
				{
					Number = blockLogic.Number.ToString();
					Autonumber = resMgr.GetString(blockLogic.AutoNumber ? "autonumber_mode_auto" : "autonumber_mode_manual");
					Language = blockLogic.LanguageString?.ToString() ?? string.Empty;
					var header = blockLogic.Header;
					Title = header.Title;
					Comment = header.Comment;
					Author = header.Author;
					Version = header.Version;
					Family = header.Family;
					UserID = header.HeaderName;
				}
                // The container may be null, in which case both lookups yield null and no
                // additional data is added. Dictionary.Add throws on an existing key, so
                // FillFromBlockLogic can run only once per instance.
                var expandoContainer = ServiceProviderHelper.AccessService<IPropertyContainer>(this.m_CoreObject);

                var propAdapterLang = expandoContainer?["PlcLanguages.BlockLogic.GraphProperties.Language"];
                if (propAdapterLang != null)
                    AdditionalData.Add("PlcLanguages.BlockLogic.GraphProperties.Language",
                        propAdapterLang.PropertyValue.ToString());
                var propAdapterBlcokVersion = expandoContainer?["PlcLanguages.BlockLogic.GraphProperties.GraphVersion"];
                if (propAdapterBlcokVersion != null)
                    AdditionalData.Add("PlcLanguages.BlockLogic.GraphProperties.GraphVersion",
                        propAdapterBlcokVersion.PropertyValue.ToString());
            }

			public SingleFragmentTable GetTable()
			{
                ResourceManager resMgr = PrintingIECPLObject.GetResManager();

				SingleFragmentTable table = new SingleFragmentTable
					{
						Title = new MultiLanguageString("table", "Siemens.Welrator.Lang.BlockEditorFrame.dll", "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.PrintingResources", Name).ToString(),
						IntendedLayout = TableLayout.MultiColumn
					};

				// The general group comes first, then the info group. The order of these columns
				// must match the cell order produced by CreateDataCells.
				table.RootColumns = new List<ColumnDescription>
				{
					new ColumnGroupDescription { Title = resMgr.GetString("general"),     ChildColumns = CreateGeneralColumns(resMgr) },
					new ColumnGroupDescription { Title = resMgr.GetString("info"), ChildColumns = CreateInformationColumns(resMgr) }
				};

				// The table holds exactly one data row.
				table.AddRow( new LeafRow { Cells = CreateDataCells()});
			
				return table;
			}

			/// <summary>
			/// Creates the columns listed first (top-left).
			/// </summary>
            private List<ColumnDescription> CreateGeneralColumns(ResourceManager resMgr)
			{
                var columnDesc = new List<ColumnDescription>
                {
                    resMgr.CreateColumn("name", 40),
                    resMgr.CreateColumn("number", 40),
                    resMgr.CreateColumn("type", 40),
                    resMgr.CreateColumn("language", 40),
                    resMgr.CreateColumn("autonumber", 40),
                };
				// These three conditions are repeated in CreateDataCells, and changing one without
				// the other puts cells under the wrong headers. Example: with unit access and only
				// the graph version present, the general group has 7 columns and the row has 7 + 6
				// = 13 cells.
				if (UnitAccess != string.Empty)
				{
					columnDesc.Add(resMgr.CreateColumn("unit_access", 40));
				}
				if (AdditionalData.ContainsKey("PlcLanguages.BlockLogic.GraphProperties.Language"))
				{
					columnDesc.Add(resMgr.CreateColumn("networkLanguage", 40));
				}
				if (AdditionalData.ContainsKey("PlcLanguages.BlockLogic.GraphProperties.GraphVersion"))
				{
					columnDesc.Add(resMgr.CreateColumn("blockVersion", 40));
				}
                return columnDesc;
            }

			/// <summary>
			/// Creates the columns listed second (below).
			/// </summary>
            private List<ColumnDescription> CreateInformationColumns(ResourceManager resMgr)
			{
                return new List<ColumnDescription>
				               {
				                    resMgr.CreateColumn("title", 40),
									resMgr.CreateColumn("author", 40),
									resMgr.CreateColumn("comment", 40),
									resMgr.CreateColumn("family", 40),
									resMgr.CreateColumn("version", 40),
									resMgr.CreateColumn("userID", 40)
				               };
			}

			/// <summary>
			/// Creates a row with the necessary data cells.
			/// </summary>
			private List<Cell> CreateDataCells()
			{
				// The first five cells line up with the five fixed general columns. The optional
				// cells follow in the same order as the optional columns.
				var cells = new List<Cell>
					{
						GetContent(Name),
						GetContent(Number),
						GetContent(Type),
						GetContent(Language),
			            GetContent(Autonumber)
					};
				if (UnitAccess != string.Empty)
				{
					cells.Add(GetContent(UnitAccess));
				}
				if (AdditionalData.ContainsKey("PlcLanguages.BlockLogic.GraphProperties.Language"))
				{
					cells.Add(GetContent(AdditionalData["PlcLanguages.BlockLogic.GraphProperties.Language"]));
				}
				if (AdditionalData.ContainsKey("PlcLanguages.BlockLogic.GraphProperties.GraphVersion"))
				{
					cells.Add(GetContent(AdditionalData["PlcLanguages.BlockLogic.GraphProperties.GraphVersion"]));
				}
				cells.AddRange(new[] 
				               {
				                    GetContent(Title),
				                    GetContent(Author),
				                    GetContent(Comment),
				                    GetContent(Family),
				                    GetContent(Version),
				                    GetContent(UserID)
				               });
				return cells;
			}

			/// <summary>
			/// Convenience method to get a multi-line cell content for a tabular cell.
			/// </summary>
			public static TextCell GetContent(string data)
			{
				return data.RenderMultiLineCell();
			}
		}
		#endregion

		public PrintingIECPLObject()
		{
		}

        /// <summary>
        /// The weak reference lets the resource manager be collected when it is not in use;
        /// GetResManager then loads it again.
        /// </summary>
        static WeakReference<ResourceManager>   s_ResManager;
        public static System.Resources.ResourceManager GetResManager()
        {
            var resManager = default(ResourceManager);
            // TryGetTarget fails once the manager has been collected, and the code below then
            // reloads it.
            if (s_ResManager != null && s_ResManager.TryGetTarget(out resManager))
                return resManager;
            // Loads the assembly from the platform bin directory by full path; Assembly.LoadFile
            // throws if the file is missing.
            var asmPath = new FileInfo(Path.Combine(PlatformEnvironment.BinDirectory, "Siemens.Welrator.Lang.BlockEditorFrame.dll"));
            var asm = Assembly.LoadFile(asmPath.FullName);
            resManager = new ResourceManager("Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.PrintingResources", asm);
            s_ResManager = new WeakReference<ResourceManager>(resManager);
            return resManager;
        }

        protected override void PrintHeader(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            // Payloads that are neither core objects nor interface editor contexts yield null and
            // print no header.
            var coreObj = CoreObjectFromPayload(payload);
            if (coreObj == null)
                return;
            var headerData = new HeaderData(coreObj, CoreExtensionFacade.Instance);
            // Must run before GetTable, because it sets Number, Language, unit access and the
            // additional data that decide the table's columns.
            headerData.FillFromBlockLogic();
            var table = headerData.GetTable();
            document.AddClientContentItem(table);
        }
        protected void PrintClientFooterExtension(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            IIECPLObject iecplObject = this.GetIECPLObjectFromPayLoad(payload);
            if (iecplObject == null)
                return;
            // SingleOrDefault loads every extension. It returns null when none is responsible and
            // throws InvalidOperationException when more than one is.
            var dlcPrintExtension = this.GetResponsiblePrintExtensionDlc(iecplObject);
            if (dlcPrintExtension != null) 
                dlcPrintExtension.PrintExtentedContent(iecplObject, document, eventLogger);
        }
        
		protected override void Attach()
		{
			DlcLoadFilter filter;
			// Only DLCs declaring IIecplClientPrintingExtension are found; their meta infos are
			// stored for GetAllClientPrintingExtensions.
			filter = new DlcLoadFilter { InterfaceIds = new string[1] { typeof(IIecplClientPrintingExtension).FullName } };
            m_DlcMetaInfos = WorkingContext.DlcManager.FindDlcMetaInfos(filter);
			IecplFacade = IecplUtilitiesFacade.Instance;
			base.Attach();
		}
		#region properties
		protected IIecplFacade IecplFacade
		{
			get { return this.m_IecplFacade; }
			set { m_IecplFacade = value; }
		}

		#endregion
	    /// <summary>
	    /// Null until Attach runs, so enumerating the extensions before then throws.
	    /// </summary>
	    private IEnumerable<IDlcMetaInfo> m_DlcMetaInfos;
	    private IIecplFacade m_IecplFacade;
        
        /// <summary>
        /// Gets the type responsible for printing part of the block.
        /// </summary>
        private IIecplClientPrintingExtension GetResponsiblePrintExtensionDlc(IIECPLObject iecplObject)
        {
            return this.GetAllClientPrintingExtensions().SingleOrDefault(t => t.IsResponsible(iecplObject));
        }

        private IEnumerable<IIecplClientPrintingExtension> GetAllClientPrintingExtensions()
        {
            // Lazy iterator: each DLC is loaded only when the sequence is enumerated, and Load is
            // called again on every enumeration.
            foreach (var dlcMeta in this.m_DlcMetaInfos)
                yield return (IIecplClientPrintingExtension)WorkingContext.DlcManager.Load(dlcMeta.ServiceId);
        }

        private IIECPLObject GetIECPLObjectFromPayLoad(object payload)
        {
            var coreObj = CoreObjectFromPayload(payload);
            if (coreObj != null)
                return this.IecplFacade.GetIECPLObject(coreObj);
            return null;
        }

        static ICoreObject CoreObjectFromPayload(object payload)
        {
            var coreObj = payload as ICoreObject;
            // An interface editor context stands for its Block, so both payload kinds print the
            // same block.
            if (coreObj == null && (payload is InterfaceEditorContext))
                coreObj = (payload as InterfaceEditorContext).Block;
            return coreObj;
        }
	}
}
