/*
 * Creates watch-table and force-table objects in the core object model and fills them with their
 * initial attributes, layout and first line. The constructor loads the name service and core
 * context and resolves type and Name-attribute metadata once, and the create methods reuse these.
 * Each create path runs PrepareInitialData, which reserves a unique name and builds
 * per-attribute-set initializer dictionaries, then instantiates the object, links it into the
 * parent folder's aggregated elements and, outside XML import, writes a default layout. Force
 * tables are limited to the watch-tables folder, and an existing force table is returned instead
 * of creating another.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using NameServiceReturnValue = Siemens.Automation.ObjectFrame.NameService.NameServiceReturn;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Layout;
using Siemens.Welrator.PlcLanguages.VatService.Resource;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
	internal class VatCoreObjectFactory : IVatCoreObjectFactory
	{		
		/// <summary>
		/// Source of the DLC manager from which the name service and core context are loaded, and
		/// passed on to the comment factory.
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		private readonly INameService m_NameService;

		private readonly ICoreContext m_CoreContext;

		private readonly IObjectTypeInfo m_VarTableTypeInfo;

		/// <summary>
		/// Name attribute of the ICoreAttributes set on the var table type, used by GetUniqueName
		/// for both table kinds.
		/// </summary>
		private readonly IAttributeInfo m_CoreNameAttributeInfo;

		private readonly IObjectTypeInfo m_VarTableForceTypeInfo;

		private readonly IAttributeInfo m_CoreNameAttributeInfoForce;

		private readonly VatCommentFactory m_CommentFactory;

		public IWorkingContext WorkingContext
		{
			get
			{
				return m_WorkingContext;
			}
		}

		public INameService NameService
		{
			get
			{
				return m_NameService;
			}
		}

		public VatCommentFactory CommentFactory
		{
			get
			{
				return m_CommentFactory;
			}
		}

		/// <summary>
		/// Default language of the core context, written as the table's Culture and used for
		/// comments given as plain strings.
		/// </summary>
		public CultureInfo CurrentProjectLanguage
		{
			get
			{
				return m_CoreContext.DefaultLanguage;
			}
		}

		public IObjectTypeInfo VarTableTypeInfo
		{
			get
			{
				return m_VarTableTypeInfo;
			}
		}

		public IAttributeInfo CoreNameAttributeInfo
		{
			get
			{
				return m_CoreNameAttributeInfo;
			}
		}

		/// <summary>
		/// The context the tables are created in.
		/// </summary>
		public ICoreContext CoreContext { get { return m_CoreContext; } }

		public IObjectTypeInfo VarTableForceTypeInfo { get { return m_VarTableForceTypeInfo; } }

		public IAttributeInfo CoreNameAttributeInfoForce { get { return m_CoreNameAttributeInfoForce; } }
		
		/// <summary>
		/// Loads the services through the DLC manager and resolves the metadata, so it must run in
		/// a context where both table types are registered; if the Name attribute or attribute set
		/// is missing, the indexers here fail and no factory is built.
		/// </summary>
		public VatCoreObjectFactory(IWorkingContext workingContext)
		{
			m_WorkingContext = workingContext;
			m_NameService = (INameService)m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.NameService");
			ICorePersistence corePersistence = (ICorePersistence)m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence");
			m_CoreContext = (ICoreContext)m_WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CoreContext");
			// When no core context can be loaded, the project context of core persistence is used
			// instead.
			if (m_CoreContext == null)
			{
				m_CoreContext = corePersistence.ProjectContext;
			}
			
			m_VarTableTypeInfo = VatService.GetObjectTypeInfo(m_CoreContext, typeof(VarTableData).FullName);
			IAttributeSetInfo attributeSetInfo = m_VarTableTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
			m_CoreNameAttributeInfo = attributeSetInfo.Attributes["Name"];

			m_VarTableForceTypeInfo = VatService.GetObjectTypeInfo(m_CoreContext, typeof(VarTableForceData).FullName);
			attributeSetInfo = m_VarTableForceTypeInfo.AttributeSets[typeof(ICoreAttributes).FullName];
			m_CoreNameAttributeInfoForce = attributeSetInfo.Attributes["Name"];

			m_CommentFactory = new VatCommentFactory(m_WorkingContext);
		}

		/// <summary>
		/// Asks the name service for a value unique among the target's children, e.g. a proposed
		/// name that is already taken comes back changed. On NameFound the value is released again
		/// straight away, so the name is only computed and not held; a later create must still add
		/// it. The result is null if the service's value is not a string.
		/// </summary>
		public string GetUniqueName(ICoreObject parent, string proposedName)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (proposedName == null)
			{
				throw new ArgumentNullException("proposedName");
			}
			IObjectTypeInfo objectTypeInfo = parent.Context.Meta.GetObjectType(VarTableData.FullName);
			ICoreObject target = parent.GetTarget();
			NameServiceResult nameServiceResult = NameService.GetUniqueValue(target.Context, target, objectTypeInfo, m_CoreNameAttributeInfo, proposedName);
			if (nameServiceResult.Return == NameServiceReturnValue.NameFound)
			{
				NameService.ReleaseValue(parent.Context, target, objectTypeInfo, m_CoreNameAttributeInfo, nameServiceResult.Value);
			}
			return nameServiceResult.Value as string;
		}

		/// <summary>
		/// Creates a var table under parent with a unique name, links it into the folder, writes a
		/// default layout if none was supplied, and by default adds one empty line.
		/// </summary>
		public ICoreObject CreateVarTableData(ICoreObject parent, string tableName, NameObjectCollection initialArguments)
		{
				CreateParams initialState = PrepareInitialData(parent, tableName, initialArguments);
				ICoreObject vatTableData = VarTableData.CreateInstance(parent.Context, null, initialState);
				parent.AddLink(FolderData.AggregatedElements, vatTableData);
				StoreLayoutInformation(vatTableData);
			bool createInitialLine = true;
			// The optional "createInitialLine" argument turns off the first line; a value that is
			// not a bool throws InvalidCastException.
			if (initialArguments != null && initialArguments["createInitialLine"] != null)
			{
				createInitialLine = (bool)initialArguments["createInitialLine"];
			}
			if (createInitialLine)
			{
				CreateInitialLine(vatTableData);
			}
			return vatTableData;
		}

		/// <summary>
		/// Overload used for imports: it never adds an initial line, and when xmlImport is true no
		/// default layout is written either, so the layout comes only from the arguments.
		/// </summary>
		public ICoreObject CreateVarTableData(ICoreObject parent, string tableName, NameObjectCollection initialArguments, bool xmlImport)
		{
			CreateParams initialState = PrepareInitialData(parent, tableName, initialArguments);
			ICoreObject vatTableData = VarTableData.CreateInstance(parent.Context, null, initialState);
			parent.AddLink(FolderData.AggregatedElements, vatTableData);
			StoreLayoutInformation(vatTableData, xmlImport);
			return vatTableData;
		}

		/// <summary>
		/// Returns the single force table of a watch-tables folder, creating it with the default
		/// resource name, a default layout and one empty line if the folder has none yet.
		/// </summary>
		public ICoreObject CreateVarTableForceData(ICoreObject parent)
		{
			IBrowsable browsable = parent as IBrowsable;
			if (browsable == null)
			{
				throw new ArgumentException("The given parent folder does not implement the IBrowsable interface.", "parent");
			}
			string typeName = browsable.GetBrowsableType().TypeName;
			// Only the watch-tables folder type passes; any other browsable folder, or a null type
			// name, throws.
			if (typeName == null || !(typeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder"))
			{
				throw new ArgumentException("Creation of a VarForceTableDataObject is not possible in the folder " + typeName + ".", "parent");
			}

			// An existing force table is returned unchanged, so repeated calls never add a second
			// one.
			ICoreObject vatForceTableData = CheckForExistingVarTableForceDataObject(parent);
			if (vatForceTableData != null)
			{
				return vatForceTableData;
			}

			string forceTableName = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService.DefaultForcetableResX;
			CreateParams initialState = PrepareInitialData(parent, forceTableName, null);
			vatForceTableData = VarTableForceData.CreateInstance(parent.Context, null, initialState);
			parent.AddLink(FolderData.AggregatedElements, vatForceTableData);
			StoreLayoutInformation(vatForceTableData);

			CreateInitialLine(vatForceTableData);

			return vatForceTableData;
		}

		/// <summary>
		/// Import variant of the force table creation: same folder check and reuse of an existing
		/// table, but the caller's arguments are applied and no initial line is added.
		/// </summary>
		public ICoreObject CreateVarTableForceData(ICoreObject parent, NameObjectCollection initialArguments , bool xmlImport)
		{
			IBrowsable browsable = parent as IBrowsable;
			if (browsable == null)
			{
				throw new ArgumentException("The given parent folder does not implement the IBrowsable interface.", "parent");
			}
			string typeName = browsable.GetBrowsableType().TypeName;
			if (typeName == null || !(typeName == "Siemens.Automation.DomainModel.FolderData.WatchtablesFolder"))
			{
				throw new ArgumentException("Creation of a VarForceTableDataObject is not possible in the folder " + typeName + ".", "parent");
			}

			ICoreObject vatForceTableData = CheckForExistingVarTableForceDataObject(parent);
			if (vatForceTableData != null)
			{
				return vatForceTableData;
			}

			string forceTableName = Siemens.Welrator.PlcLanguages.VatService.Resource.VatService.DefaultForcetableResX;
			CreateParams initialState = PrepareInitialData(parent, forceTableName, initialArguments);
			vatForceTableData = VarTableForceData.CreateInstance(parent.Context, null, initialState);
			parent.AddLink(FolderData.AggregatedElements, vatForceTableData);
			StoreLayoutInformation(vatForceTableData, xmlImport);
			return vatForceTableData;
		}

		/// <param name="coreTable"></param>
		/// <param name="isXmlImport">Indicates that called from xml import</param>
		private void StoreLayoutInformation(ICoreObject coreTable, bool isXmlImport = false)
		{
			// On XML import the layout is left to the imported data; otherwise a default is
			// written only if the table has none.
			if (!isXmlImport)
			{
				CreateInitialLayoutSettings(coreTable);
			}
		}

		/// <summary>
		/// Ensures that the VarItemContainerData structures are created in the core.
		/// </summary>
		internal static void CreateVarItemContainerDataStorageIfNotExists(ICoreObject parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			// Only var table objects are accepted, because the container is read through the var
			// table's aggregation.
			if (!parent.IsTypeOf(VarTableData.FullName))
			{
				throw new ArgumentException("Invalid object type: " + parent.GetType(), "parent");
			}
			ICoreObject orCreateVarItemContainerData = GetOrCreateVarItemContainerData(parent);
			if (orCreateVarItemContainerData == null)
			{
				throw new VatServiceException("Cannot create VarItemContainerData for VarTableData " + parent.Id);
			}
			// Part 0 is ensured so that the container always has at least its first item object
			// after this call.
			ICoreObject orCreateVarItemData = GetOrCreateVarItemData(orCreateVarItemContainerData, 0);
			if (orCreateVarItemData == null)
			{
				throw new VatServiceException("Cannot create varItemData for VarTableData " + parent.Id);
			}
		}

		/// <summary>
		/// Returns the first linked container if any exists; otherwise creates one under parent and
		/// stamps it with the current storage version so later readers know its format.
		/// </summary>
		private static ICoreObject GetOrCreateVarItemContainerData(ICoreObject parent)
		{
			using (ICoreObjectCollection linkedObjects = parent.GetLinkedObjects(VarTableData.AggregatedVarItemContainer))
			{
				if (linkedObjects.Count > 0)
				{
					return linkedObjects[0];
				}
			}
			ICoreObject coreObject = VarItemContainerData.CreateInstance(parent.Context, parent);
			coreObject.GetAttributeSet<IVarItemContainerAttributes>().Version = StorageVersion.Current.ToString();
			return coreObject;
		}

		/// <summary>
		/// Searches the container's items linearly for the given part id and creates a new item
		/// carrying that PartId when none matches.
		/// </summary>
		private static ICoreObject GetOrCreateVarItemData(ICoreObject parent, int partId)
		{
			using (ICoreObjectCollection linkedObjects = parent.GetLinkedObjects(VarItemContainerData.AggregatedVarItems))
			{
				foreach (ICoreObject coreObject in linkedObjects)
				{
					if (coreObject.GetAttributeSet<IVarItemAttributes>().PartId == partId)
					{
						return coreObject;
					}
				}
			}
			return VarItemData.CreateInstance(parent.Context, parent, new CreateParams
			{
				Initializer = new Dictionary<Type, Dictionary<string, object>>
				{
					{
						typeof(IVarItemAttributes),
						new Dictionary<string, object>
						{
							{
								"PartId",partId
							}
						}
					}
				}
			});
		}
		public void CreateInitialLine(ICoreObject parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			CreateInitialLineForCommand(parent);
		}

		/// <summary>
		/// Adds one line only to an empty table, so calling it again on a table that has lines does
		/// nothing.
		/// </summary>
		public static void CreateInitialLineForCommand(ICoreObject parent)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			ICoreObject linkedObject = parent.GetLinkedObject(VarTableData.AggregatedVarItemContainer);
			// The storage is built with a factory that yields null, since this call only needs the
			// count, the insert and the flush.
			VarLineCollectionStorage varLineCollectionStorage = new VarLineCollectionStorage(linkedObject, () => null);
			if (varLineCollectionStorage.Count == 0)
			{
				IVarTableAttributeData attributeSet = (IVarTableAttributeData)parent.GetAttributeSet(typeof(IVarTableAttributeData));
				// The table's PositionCurrentId is the next free line id: e.g. 12 gives the new
				// line id 12 and leaves 13 stored for the next line.
				int positionCurrentId = attributeSet.PositionCurrentId;
				int value = positionCurrentId + 1;
				varLineCollectionStorage.InsertNewItemAt(0, positionCurrentId);
				// Flushing before the counter is raised writes the line to the core before the
				// table records its id as used.
				varLineCollectionStorage.Flush();
				attributeSet.PositionCurrentId = value;
			}
		}


		/// <summary>
		/// Returns the first force table linked under the folder, or null when the force table type
		/// is unknown in this context or none exists.
		/// </summary>
		private static ICoreObject CheckForExistingVarTableForceDataObject(ICoreObject parent)
		{
			IObjectTypeInfo objectTypeInfo = VatService.GetObjectTypeInfo(parent.Context, typeof(VarTableForceData).FullName);
			if (objectTypeInfo == null)
			{
				return null;
			}
			// StopRecursion is passed so the search is limited by that flag rather than walking
			// the whole folder tree.
			using (ICoreObjectCollection linkedObjects = parent.GetLinkedObjects(FolderData.AggregatedElements, objectTypeInfo, GetLinkedObjectsFlags.StopRecursion))
			{
				if (linkedObjects.Count > 0)
				{
					return linkedObjects[0];
				}
			}
			return null;
		}
		private static void CreateInitialLayoutSettings(ICoreObject coreTable)
		{
			if (coreTable == null)
			{
				throw new ArgumentNullException("coreTable");
			}
			IVarTableAttributeData attributeSet = (IVarTableAttributeData)coreTable.GetAttributeSet(typeof(IVarTableAttributeData));
			// A layout that is already present, for example one passed in through the
			// VarTableLayout argument, is kept.
			if (attributeSet.VarTableLayout.Length > 0)
			{
				return;
			}
			attributeSet.VarTableLayout = VarTableLayoutDefinitions.CreateInitialLayoutFor(coreTable.GetObjectType().FullName);
		}

		/// <summary>
		/// Builds the initializer as two attribute sets, ICoreAttributes for name, times, author,
		/// comment, version and culture, and IVarTableAttributeData for monitoring, web server,
		/// layout, id counter and free ids.
		/// </summary>
		private CreateParams PrepareInitialData(ICoreObject parent, string tableName, NameObjectCollection initialArguments)
		{
			// The proposed name is replaced by the unique one before it goes into the Name
			// attribute.
			tableName = GetUniqueName(parent, tableName);
			Dictionary<Type, Dictionary<string, object>> dictionary = new Dictionary<Type, Dictionary<string, object>>();
			Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
			Dictionary<string, object> dictionary3 = new Dictionary<string, object>();
			// Creation and modified times share one timestamp so a new table starts out
			// unmodified.
			DateTime enhancedUtcNow = DateTimeExtensions.EnhancedUtcNow;
			dictionary2.Add("Name", tableName);
			dictionary2.Add("CreationTime", enhancedUtcNow);
			dictionary2.Add("ModifiedTime", enhancedUtcNow);
			// Line ids start just after the reserved range: if ReservedIdMax is N, the first line
			// gets N + 1.
			int positionCurrentId = new VatIdManager(new CommonUIdProvider()).ReservedIdMax + 1;
			// With no arguments, or an empty collection, only MonOptLevel.Default is set and no
			// Culture is written; with arguments, Culture is always set and MonOptLevel only when
			// supplied.
			if (initialArguments != null && initialArguments.Count > 0)
			{
				
					if (initialArguments["Author"] != null)
					{
						// Author and Version must be strings when present; any other type throws
						// InvalidCastException.
						string author = (string)initialArguments["Author"];
						if (author != null)
						{
							dictionary2.Add("Author", author);
						}
					}
					if (initialArguments["Comment"] != null)
					{
						object comment = initialArguments["Comment"];
						// A string comment is turned into a text attribute in the project
						// language; a ready text attribute is taken as is, and any other type is
						// ignored.
						if (comment is string)
						{
							string commentText = (string)comment;
							CoreTextAttribute value = (CoreTextAttribute)CommentFactory.CreateCommentAttribute(parent.Context, false, commentText, CurrentProjectLanguage);
							dictionary2.Add("Comment", value);
						}
						else if (comment is CoreTextAttribute)
						{
							dictionary2.Add("Comment", comment);
						}
					}
					if (initialArguments["Version"] != null)
					{
						string version = (string)initialArguments["Version"];
						if (version != null)
						{
							dictionary2.Add("Version", version);
						}
					}
					dictionary2.Add("Culture", CurrentProjectLanguage.Name);
					if (initialArguments["MonOptLevel"] != null && initialArguments["MonOptLevel"] != null)
					{
						MonOptLevel value2 = (MonOptLevel)initialArguments["MonOptLevel"];
						dictionary3.Add("MonOptLevel", value2);
					}
					// WebServerProperties is only taken as a long and otherwise silently skipped.
					if (initialArguments["WebServerProperties"] != null && initialArguments["WebServerProperties"] is long)
					{
						long value3 = (long)initialArguments["WebServerProperties"];
						dictionary3.Add("WebServerProperties", value3);
					}
					if (initialArguments["VarTableLayout"] != null)
					{
						CoreXmlBlob value4 = (CoreXmlBlob)initialArguments["VarTableLayout"];
						dictionary3.Add("VarTableLayout", value4);
					}
					// A PositionCurrentId that is not an int is ignored and the reserved-range
					// default stays.
					if (initialArguments["PositionCurrentId"] != null && initialArguments["PositionCurrentId"] is int)
					{
						positionCurrentId = (int)initialArguments["PositionCurrentId"];
					}
					if (initialArguments["FreeIds"] != null)
					{
						// FreeIds is passed through without type checks.
						dictionary3.Add("FreeIds", initialArguments["FreeIds"]);
					}
				
			}
			else
			{
				dictionary3.Add("MonOptLevel", MonOptLevel.Default);
			}
			dictionary3.Add("PositionCurrentId", positionCurrentId);
			dictionary.Add(typeof(ICoreAttributes), dictionary2);
			dictionary.Add(typeof(IVarTableAttributeData), dictionary3);
			return GetCreateParams(parent, dictionary);
		}

		/// <summary>
		/// The new object is made transient exactly when its parent is transient.
		/// </summary>
		private static CreateParams GetCreateParams(ICoreObject parent, IDictionary initialAttributeSets)
		{
			CreateParams createParams = new CreateParams();
			createParams.Initializer = initialAttributeSets;
			createParams.Transient = parent.IsTransient;
			return createParams;
		}
	}
}
