namespace Siemens.Welrator.Hmi.Utah.Tag
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;

	using Common.Base;
	using Common.Services;
	using Common.Utils.Serialization;
	using Communication;

	using Project;

	[UtahLocal, UtahManager]
	public class DataTypeManager : HmiObjectManager, IHmiDataTypeManager, IMigrationDataTypes
	{
		private const int MinInternalSortIndex = 0;
		private const int MinExternalSortIndex = 100;
		private const string SORTORDER_ASC = "SortIndex ASC";
		private const string SORTORDER_DESC = "SortIndex DESC";
		internal const string FILTER_INTERNALDATATYPE = "AsId='{0}' AND InternalDataType='{1}'";
		internal const string FILTER_DATATYPENAME = "AsId='{0}' AND AsTypeId='{1}'";
		internal const string FILTER_AREAPOINTERVALID = "AsId='{0}' AND AreaPointerValid=1";
		internal const string FILTER_ALL = "AsId='{0}' AND Deleted=0";
		internal const string FILTER_ASID = "AsId='{0}'";
		private bool createDataTypesOnDemand;
		[NoCompare, UtahIgnore]
		private IAddressService addressService;
		private IHmiObjectManagerEvents connectionManager;
		private IHmiObjectManagerEvents structureManager;
		private IList checkedDriversCache;
		private IDictionary dataTypeResourceIdCache;
		private bool firstTime = true;

		#region Constructors

		public DataTypeManager()
			: base(TypeResolver.DataType)
		{
			this.createDataTypesOnDemand = true;
		}

		#endregion

		#region Overwrites

		/// <summary>
		/// Do all the work to attach the current host.
		/// </summary>
		protected override void DoPostAttach()
		{
			base.DoPostAttach();

			// Events are hooked only after the base attach has finished, because the other
			// managers' files may not be open before that.
			if (this.createDataTypesOnDemand)
			{
				// register for these two events after the attach
				// occurs, otherwise files may not be open yet.
				this.HookEvents();
			}
		}

		/// <summary>
		/// Do all the work to detach the current host.
		/// </summary>
		/// <param name="canCloseQuery"> A bool indicating whether the application can close. </param>
		/// <returns> A value indicating result of the operation. </returns>
		protected override PreDetachResult DoPreDetach(bool canCloseQuery)
		{
			// Events are unhooked only on a real detach. When the call only asks whether the
			// application may close, canCloseQuery is true and the handlers stay attached.
			if (this.createDataTypesOnDemand == true && canCloseQuery == false)
			{
				this.UnHookEvents();
			}
			return base.DoPreDetach(canCloseQuery);
		}

		protected override void InitializeDataAccess()
		{
			base.InitializeDataAccess();

			// This runs once, because this method can be called again. Existing types are
			// refreshed before any are created, so the update pass never sees types that were just
			// generated.
			if (this.firstTime)
			{
				this.firstTime = false;

				if (this.IsProjectConverted)
				{
					IList infos = null;
					bool infosNeeded = false;
					MemberSelector selector = Selector.Create(null, DataTypeManager.SORTORDER_ASC);
					IList dataTypes = DAHelper.LoadObjects(this, selector, true);
					if (dataTypes != null && 0 < dataTypes.Count)
					{
						foreach (IHmiDataTypeInternal dataType in dataTypes)
						{
							if (DataTypeConstants.InternalAsId == dataType.AsId)
							{
								this.UpdateInternalDataType(dataType);
							}
							else
							{
								// The driver type list is fetched lazily and at most once, and
								// only if at least one external type exists. It stays null when
								// the address service is missing, and UpdateExternalDataType then
								// returns at once.
								if (infosNeeded == false)
								{
									infosNeeded = true;
									infos = this.AddressService != null
										? this.AddressService.DataTypes()
										: null;
								}
								this.UpdateExternalDataType(dataType, infos);
							}
						}
					}
				}
				if (this.createDataTypesOnDemand == true)
				{
					// Only create the internal fix data types.
					// The others will be created if they are needed.
					this.CreateFixDataTypes(true);

					// Create external data type instances for existing project connections.
					// Other data type instances will be created when a new connection will
					// be created.
					this.CreateDataTypesForExistingConnections();
				}
				else
				{
					// Create all fix data types
					this.CreateFixDataTypes(false);
				}
			}
		}

		/// <summary>
		/// Copies an HmiObject.
		/// </summary>
		/// <param name="source">
		/// The source HMI object.
		/// </param>
		/// <param name="parent">
		/// The new parent of the copied object.
		/// Specify a <see cref="HmiObjectHandle.Empty"/> to create an independent object.
		/// </param>
		/// <param name="name">
		/// The new name of the copy.
		/// The name has to be unique among all siblings of the new parent.
		/// Specify null to let the framework create a unique name.
		/// </param>
		/// <param name="options">
		/// One or a combination of <see cref="CopyOptions"/> flags.
		/// </param>
		/// <param name="initData">
		/// A dictionary that contains values for properties of the target object to be initialized during creation.
		/// </param>
		/// <param name="id">
		/// The Id of the new HmiObject.
		/// </param>
		/// <param name="copier">The copier to be used.</param>
		/// <returns>
		/// The requested copy.
		/// </returns>
		public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id, ICopier copier)
		{
			IHmiObject dataType = null;
			CopyScenarios scenario = this.GetCopyScenario(source, copier);
			// When only properties are copied out, an existing type with the same controller and
			// type name is reused. A full copy is made only when no match exists.
			if (CopyScenarios.CopyPropertiesOut == (CopyScenarios.CopyPropertiesOut & scenario))
			{
				// Reference properties
				if (source != null)
				{
					IHmiDataTypeInternal objectToCopy = source.BaseHmiObject as IHmiDataTypeInternal;
					if (objectToCopy != null)
					{
						string asId = objectToCopy.AsId;
						string asTypeId = objectToCopy.AsTypeId;
						// The controller's types may not have been generated yet, so they are
						// created before the lookup. Otherwise the match would fail and a
						// duplicate would be copied.
						this.CreateDataTypes(asId);
						MemberSelector selector = new MemberSelector(new DataTypeNameFilter(asId, asTypeId), null);
						IList dataTypes = DAHelper.LoadObjects(this, selector, 1, true);
						// Exactly one match is required. If there is none, the object is copied
						// with its properties.
						if (dataTypes != null && 1 == dataTypes.Count)
						{
							dataType = dataTypes[0] as IHmiObject;
						}
					}
				}
				if (dataType == null)
				{
					// No matching object exists
					options |= CopyOptions.CopyProperties;
				}
			}
			if (dataType == null)
			{
				dataType = base.CopyHmiObject(source, parent, name, options, initData, id, copier);
			}

			return dataType;
		}

		/// <summary>
		/// Get member selector filter of a given type.
		/// </summary>
		/// <param name="type">
		/// String name that identifies the type of the filter to be created.
		/// </param>
		/// <param name="parameters">
		/// Parameters necessary for the initialization of the selector.
		/// </param>
		/// <returns>
		/// The created filter or null if the manager does not support the requested type of filter.
		/// </returns>
		public override IMemberSelectorFilter GetMemberSelectorFilter(string type, object[] parameters)
		{
			IMemberSelectorFilter filter = null;

			if ("DataTypeNameFilter".Equals(type))
			{
				if (parameters != null && 2 == parameters.Length && parameters[0] is string && parameters[1] is string)
				{
					string asId = (string)parameters[0];
					string asTypeId = (string)parameters[1];
					return new DataTypeNameFilter(asId, asTypeId);
				}
			}
			else if ("AsIdFilter".Equals(type))
			{
				if (parameters != null && 1 == parameters.Length && parameters[0] is string)
				{
					return new AsIdFilter((string)parameters[0]);
				}
			}

			return filter;
		}

		#endregion

		#region Public Interface

		/// <summary>
		/// Create all the fix data types. This function is called from the data access.
		/// </summary>
		private void CreateFixDataTypes(bool onlyInternal)
		{
			if (this.Context != null)
			{
				IHmiProject project = this.Context.Project as IHmiProject;
				if (project != null)
				{
					if (ProjectTargets.NortaVel == project.ProjectTarget || project.ProjectPurpose == "ScreenModule" || project.ProjectPurpose == "ImportProject")
					{
						bool projectOpened = this.Context.IsProjectOpened;
						this.AddInternalDataTypes(projectOpened);
						if (onlyInternal != true)
						{
							this.AddExternalDataTypes(projectOpened);
						}
					}
				}
			}
		}

		/// <summary>
		/// Register for the relevant events.
		/// </summary>
		private void HookEvents()
		{
			// In copy-paste projects no handlers are hooked, so types are not generated on demand
			// there. UnHookEvents uses the same check, so hooking and unhooking stay symmetric.
			if (!"CopyPaste".Equals(this.Context.ProjectPurpose))
			{
				if (this.ManagerHost != null)
				{
					this.connectionManager = this.ManagerHost[TypeResolver.Connection] as IHmiObjectManagerEvents;
					if (this.connectionManager != null)
					{
						this.connectionManager.ObjectCreatedEvent += new HmiObjectEventHandler(this.HandleConnectionCreated);
						this.connectionManager.ObjectChangedEvent += new ObjectChangedEventHandler(this.HandleConnectionChanged);
					}

					this.structureManager = this.ManagerHost[TypeResolver.Structure] as IHmiObjectManagerEvents;
					if (this.structureManager != null)
					{
						this.structureManager.ObjectCreatedEvent += new HmiObjectEventHandler(this.HandleStructureCreated);
						this.structureManager.ObjectChangedEvent += new ObjectChangedEventHandler(this.HandleStructureChanged);
					}
				}
			}
		}

		/// <summary>
		/// Unregister the relevant events.
		/// </summary>
		private void UnHookEvents()
		{
			if (!"CopyPaste".Equals(this.Context.ProjectPurpose))
			{
				if (this.ManagerHost != null)
				{
					if (this.connectionManager != null)
					{
						this.connectionManager.ObjectCreatedEvent -= new HmiObjectEventHandler(this.HandleConnectionCreated);
						this.connectionManager.ObjectChangedEvent -= new ObjectChangedEventHandler(this.HandleConnectionChanged);
					}

					if (this.structureManager != null)
					{
						this.structureManager.ObjectCreatedEvent -= new HmiObjectEventHandler(this.HandleStructureCreated);
						this.structureManager.ObjectChangedEvent -= new ObjectChangedEventHandler(this.HandleStructureChanged);
					}
				}
			}
		}

		/// <summary>
		/// Handler to be called when an HmiObject has been created
		/// </summary>
		/// <param name="source">
		/// Source object
		/// </param>
		/// <param name="e">
		/// Event arguments
		/// </param>
		private void HandleConnectionCreated(object source, HmiObjectEventArgs e)
		{
			if (e != null)
			{
				// Create external data type instances for the connection.
				this.CreateExternalDataTypesForAsId(e.Handle);
			}
		}

		/// <summary>
		/// Handler to be called when an HmiObject has been changed.
		/// </summary>
		/// <param name="source">
		/// Source object
		/// </param>
		/// <param name="e">
		/// Event arguments
		/// </param>
		private void HandleConnectionChanged(object source, ObjectChangedEventArgs e)
		{
			if (e != null)
			{
				// Only a change of the driver can make another set of types necessary. Other
				// property changes are ignored.
				if (e.PropertyName == "Driver")
				{
					// Create external data type instances for the connection.
					this.CreateExternalDataTypesForAsId(e.Handle);
				}
			}
		}

		/// <summary>
		/// Handler to be called when an HmiObject has been created
		/// </summary>
		/// <param name="source">
		/// Source object
		/// </param>
		/// <param name="e">
		/// Event arguments
		/// </param>
		private void HandleStructureCreated(object source, HmiObjectEventArgs e)
		{
			if (e != null)
			{
				// Create external data type instances for the structure.
				this.CreateExternalDataTypesForAsId(e.Handle);
			}
		}

		/// <summary>
		/// Handler to be called when an HmiObject has been changed.
		/// </summary>
		/// <param name="source">
		/// Source object
		/// </param>
		/// <param name="e">
		/// Event arguments
		/// </param>
		private void HandleStructureChanged(object source, ObjectChangedEventArgs e)
		{
			if (e != null)
			{
				// Only a change of the controller assignment can make another set of types
				// necessary.
				if (e.PropertyName == "Plc")
				{
					// Create external data type instances for the structure.
					this.CreateExternalDataTypesForAsId(e.Handle);
				}
			}
		}

		/// <summary>
		/// Create external data types instances for existing connections.
		/// </summary>
		private void CreateDataTypesForExistingConnections()
		{
			if (this.ManagerHost != null)
			{
				// This depends on HookEvents having stored the connection manager. When the events
				// were not hooked, for example in copy-paste projects, nothing is created here.
				if (this.connectionManager != null)
				{
					MemberSelector selector = Selector.Create();
					IList connectionHandles = DAHelper.LoadHandles((IHmiObjectManagerDataAccess)this.connectionManager, selector);
					if (connectionHandles != null && 0 < connectionHandles.Count)
					{
						foreach (HmiObjectHandle connectionHandle in connectionHandles)
						{
							this.CreateExternalDataTypesForAsId(connectionHandle);
						}
					}
				}
			}
		}

		/// <summary>
		/// Create external data types instances for specified PLC.
		/// </summary>
		private void CreateExternalDataTypesForAsId(HmiObjectHandle hmiHandle)
		{
			// Types are generated on demand only for this target or for import projects. For other
			// projects connection events have no effect.
			if (this.Context.ProjectTarget == ProjectTargets.NortaVel || this.Context.ProjectPurpose == "ImportProject")
			{
				if (hmiHandle != HmiObjectHandle.Empty)
				{
					string asId = this.GetAsId(hmiHandle);

					// Create data types.
					this.CreateDataTypes(asId);
				}
			}
		}

		/// <summary>
		/// Get As Id for connection or structure.
		/// </summary>
		private string GetAsId(HmiObjectHandle hmiHandle)
		{
			// An empty result means "no controller". CreateDataTypes ignores empty ids, so a
			// connection without a driver creates nothing.
			string asId = string.Empty;
			if (hmiHandle != HmiObjectHandle.Empty)
			{
				IHmiObject hmiObject = hmiHandle.GetHmiBaseObject(this.Context);
				if (hmiObject != null)
				{
					if (TypeResolver.IsConnection(hmiObject.HmiType))
					{
						IHmiConnection connection = hmiObject as IHmiConnection;
						if (connection != null && connection.Driver != string.Empty)
						{
							asId = connection.Driver;
						}
					}
					else if (TypeResolver.IsStructure(hmiObject.HmiType))
					{
						IHmiStructure currentStruct = hmiObject as IHmiStructure;
						if (currentStruct != null && currentStruct.Plc != string.Empty)
						{
							asId = currentStruct.Plc;
						}
					}
				}
			}
			return asId;
		}

		/// <summary>
		/// Create data type instances
		/// </summary>
		/// <param name="dtList">
		/// A list of data types that will be newly created.
		/// </param>
		/// <param name="isOpened">
		/// Indicates, that a project is opened.
		/// If it is true - the data types will be checked in the project (time long consuming).
		/// If it is false - the data types will be checked in a list.
		/// </param>
		private void CreateDataTypeInstances(IList dtList, bool isOpened)
		{
			if (dtList != null)
			{
				StringCollection checkList = new StringCollection();

				// External types start at 100 so they always sort after the internal types, whose
				// indices run from 0 to 13.
				int sortIndex = MinExternalSortIndex;
				if (isOpened)
				{
					// Find the next value for sortIndex. This is necessary, so that
					// tags of the plcs that where not open in welrator manager are only displayed
					// at the end of the tag list.
					MemberSelector selector = Selector.Create(null, SORTORDER_DESC);
					IList dataTypes = DAHelper.LoadObjects(this, selector, 1, true);
					if (dataTypes != null && 0 < dataTypes.Count)
					{
						ISortedObject objectOfHighestSort = dataTypes[0] as ISortedObject;
						if (objectOfHighestSort != null)
						{
							// New types continue after the highest existing index. Types of
							// controllers added while the project is open therefore sort after
							// everything already present.
							sortIndex = objectOfHighestSort.SortIndex + 1;
						}
					}
				}

				IEvent undoControlDisableEvent = null;
				try
				{
					// Undo recording is turned off while the types are generated, and turned on
					// again in the finally block only if it was turned off here. The generated
					// types then never show up as user actions.
					undoControlDisableEvent = this.EventManager.GetEvent("UndoControl", false, EventPromoteFlags.None);
					if (undoControlDisableEvent != null && undoControlDisableEvent.HasTargets)
					{
						undoControlDisableEvent.Targets.Invoke(this, new UndoControlEventArgs(true));
					}
					else
					{
						// The event is cleared when it has no targets, so the finally block does
						// not send an enable that was never paired with a disable.
						undoControlDisableEvent = null;
					}

					foreach (VelvoTroDataTypeInfo dt in dtList)
					{
						if (dt != null)
						{
							string typeName = dt.TypeName;
							string plcId = dt.PlcId;
							string uniqueName = this.CreateUniqueName(typeName, plcId);

							// With an open project, duplicates are checked against the stored
							// objects. Otherwise only names created in this call are compared,
							// which avoids a query per type.
							bool createNewDataType = true;
							if (isOpened)
							{
								if (this.FindHmiDataType(typeName, plcId))
								{
									createNewDataType = false;
								}
							}
							else
							{
								if (checkList.Contains(uniqueName))
								{
									createNewDataType = false;
								}
							}

							if (createNewDataType == true)
							{
								if (isOpened == false)
								{
									checkList.Add(uniqueName);
								}

								IDictionary init = new ListDictionary();

								// calculate byte count dependent on BitCount
								int byteCount = (int)dt.SizeInBit / 8;
								// Integer division rounds down, so a remainder above one bit adds
								// a byte: 12 bits gives 1 + 1 = 2 bytes. A remainder of exactly
								// one bit adds nothing, so 9 bits gives 1 byte.
								if (dt.SizeInBit % 8 > 1)
								{
									byteCount ++;
								}

								init.Add("asId", plcId);
								init.Add("asTypeId", typeName);
								init.Add("typeClass", DataTypeClass.Struct);
								init.Add("byteCount", byteCount);
								init.Add("bitCount", (int)dt.SizeInBit);
								init.Add("defaultValue", dt.DefaultValue.ToString());
								init.Add("lowestBitNumber", dt.LowestBitNumber);
								// The range is inclusive. A lowest bit of 0 with 16 bits gives a
								// highest bit of 15.
								init.Add("highestBitNumber", dt.LowestBitNumber + (int)dt.SizeInBit - 1);
								init.Add("bitOrder", dt.BitOrder);
								init.Add("byteOrder", dt.ByteOrder);
								init.Add("wordOrder", dt.WordOrder);
								init.Add("isSigned", dt.Signed);
								init.Add("defaultLimitLow", dt.LowLimit.ToString());
								init.Add("defaultLimitHigh", dt.HighLimit.ToString());
								init.Add("internalDataType", (int)dt.InternalDataType);
								init.Add("areaPointerValid", dt.AreaPointerValid);
								// Each created type takes the next index, so the types of one call
								// keep the order of the list.
								init.Add("sortIndex", sortIndex++);

								this.CreateHmiObject(HmiObjectHandle.Empty, uniqueName, init);
							}
						}
					}
				}
				finally
				{
					if (undoControlDisableEvent != null)
					{
						// Enable undo control again
						undoControlDisableEvent.Targets.Invoke(this, new UndoControlEventArgs(false));
					}
				}
			}
		}

		/// <summary>
		/// Find objects that match to a source object
		/// </summary>
		/// <param name="copier">
		/// copier to be used for copying
		/// </param>
		/// <param name="source">
		/// Match source
		/// </param>
		/// <param name="copyMode">
		/// Copy mode
		/// </param>
		/// <returns>
		/// list of matching objects
		/// </returns>
		public override IList FindMatchingObjects(ICopier copier, IHmiObject source, CopyModes copyMode)
		{
			if (source is IServiceProvider)
			{
				IDataTypeInfoService dataTypeInfo = ((IServiceProvider)source).GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
				if (dataTypeInfo != null)
				{
					MemberSelector selector = new MemberSelector(new DataTypeNameFilter(dataTypeInfo.AsId, dataTypeInfo.AsTypeId), null);
					return this.GetHmiObjectCollection(null, selector);
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the datatype on a different PLC. If not existing returns Empty.
		/// </summary>
		/// <param name="oldDataTypeHandle">
		/// The old data type handle.
		/// </param>
		/// <param name="plc">
		/// The plc.
		/// </param>
		/// <returns>
		/// datatype on a different plc or empty
		/// </returns>
		public HmiObjectHandle GetDataTypeOnDifferentPlc(HmiObjectHandle oldDataTypeHandle, string plc)
		{
			// The old handle is returned unchanged when no better match is found or when the type
			// already belongs to the requested controller.
			HmiObjectHandle newDataTypeHandle = oldDataTypeHandle;
			int searchedInternalDataType = -1;
			string matchingTypeName = string.Empty;

			if (string.IsNullOrEmpty(plc))
			{
				plc = DataTypeConstants.InternalAsId;
			}

			if (oldDataTypeHandle.IsEmpty == false)
			{
				IServiceProvider oldDataTypeSp = oldDataTypeHandle.GetHmiObject(this.Context) as IServiceProvider;
				if (oldDataTypeSp != null)
				{
					IDataTypeInfoService oldDataTypeInfoService = oldDataTypeSp.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService;
					if (oldDataTypeInfoService != null)
					{
						// When the type already belongs to the target controller,
						// searchedInternalDataType stays -1 and the whole search is skipped.
						if (oldDataTypeInfoService.AsId != plc)
						{
							searchedInternalDataType = oldDataTypeInfoService.InternalDataType;
							matchingTypeName = oldDataTypeInfoService.AsTypeId;
						}
					}
				}
			}
			else
			{
				// With no previous type, the search falls back to the UShort internal type on the
				// target controller.
				searchedInternalDataType = (int)InternalDataTypes.UShort;
			}

			if (-1 != searchedInternalDataType)
			{
				this.CreateDataTypes(plc);

				// For Text the candidates are sorted by descending index, so the last one
				// registered is preferred. For all other types the first one is preferred.
				MemberSelector selector = new MemberSelector(new DataTypeInternalFilter(plc, searchedInternalDataType), (int)InternalDataTypes.Text == searchedInternalDataType ? SORTORDER_DESC : SORTORDER_ASC);
				IList dataTypes = DAHelper.LoadObjects(this, selector, true);
				if (dataTypes != null)
				{
					int countOfObjects = dataTypes.Count;
					if (countOfObjects > 0 && dataTypes[0] is IHmiObject)
					{
						newDataTypeHandle = ((IHmiObject)dataTypes[0]).Handle;
						if (countOfObjects > 1)
						{
							// The first candidate is the default. A later candidate with the same
							// type name, compared case-insensitively, replaces it, so a tag keeps
							// its named type where the controller offers one.
							for (int index = 1; index < countOfObjects; index++)
							{
								IServiceProvider newDataTypeSp = dataTypes[index] as IServiceProvider;
								IDataTypeInfoService newDataTypeInfoService = newDataTypeSp != null ? (newDataTypeSp.GetService(typeof(IDataTypeInfoService)) as IDataTypeInfoService) : null;
								if (newDataTypeInfoService != null)
								{
									if (string.Compare(matchingTypeName, newDataTypeInfoService.AsTypeId, true) == 0)
									{
										newDataTypeHandle = ((IHmiObject)dataTypes[index]).Handle;
										break;
									}
								}
							}
						}
					}
				}

				// The fallback is used only when no candidate was found at all. The alternative
				// internal type is looked up on the same controller.
				if (newDataTypeHandle == oldDataTypeHandle && this.AddressService != null)
				{
					// Get a data type alternative and try to find it
					int dataTypeAlternative = this.AddressService.GetDataTypeAlternative(plc, searchedInternalDataType);
					if (-1 != dataTypeAlternative)
					{
						HmiObjectHandle dataTypeOnPlc = this.GetDataTypeOnPlc(dataTypeAlternative, plc);
						if (dataTypeOnPlc.IsEmpty == false)
						{
							newDataTypeHandle = dataTypeOnPlc;
						}
					}
				}
			}
			return newDataTypeHandle;
		}

		/// <summary>
		/// Gets the data type on plc for an internal data type.
		/// </summary>
		/// <param name="internalDataType">
		/// The data type enumerator from datatypeinfoclass or -1.
		/// </param>
		/// <param name="plc">
		/// The plc.
		/// </param>
		/// <returns>
		/// A handle to datatype on plc, else HmiObjectHandle.Empty.
		/// </returns>
		public HmiObjectHandle GetDataTypeOnPlc(int internalDataType, string plc)
		{
			HmiObjectHandle newDataTypeHandle = HmiObjectHandle.Empty;
			if (string.IsNullOrEmpty(plc))
			{
				plc = DataTypeConstants.InternalAsId;
			}

			// -1 means "no internal type" and yields Empty.
			if (-1 != internalDataType)
			{
				this.CreateDataTypes(plc);
				MemberSelector selector = new MemberSelector(new DataTypeInternalFilter(plc, internalDataType), (int)InternalDataTypes.Text == internalDataType ? SORTORDER_DESC : SORTORDER_ASC);
				IList dataTypes = DAHelper.LoadHandles(this, selector, 1);
				if (dataTypes != null && dataTypes.Count > 0 && dataTypes[0] is HmiObjectHandle)
				{
					if (((HmiObjectHandle)dataTypes[0]).IsEmpty == false)
					{
						newDataTypeHandle = (HmiObjectHandle)dataTypes[0];
					}
				}
			}

			return newDataTypeHandle;
		}

		/// <summary>
		/// Get data type handle that has set the AreaPointerValid flag.
		/// </summary>
		/// <param name="plc">
		/// Plc
		/// </param>
		/// <returns>
		/// DataType Handle or HmiObjectHandle.Empty.
		/// </returns>
		public HmiObjectHandle GetDataTypeAreaPointerValid(string plc)
		{
			HmiObjectHandle dataTypeHandle = HmiObjectHandle.Empty;

			// Unlike the other lookups, an empty controller is not replaced by the internal id
			// here. It returns Empty.
			if (!string.IsNullOrEmpty(plc))
			{
				this.CreateDataTypes(plc);
				MemberSelector selector = Selector.Create(string.Format(DataTypeManager.FILTER_AREAPOINTERVALID, plc), SORTORDER_ASC);
				IList dataTypeHandles = DAHelper.LoadHandles(this, selector, 1);
				if (dataTypeHandles != null && dataTypeHandles.Count > 0 && dataTypeHandles[0] is HmiObjectHandle)
				{
					if ((HmiObjectHandle)dataTypeHandles[0] != HmiObjectHandle.Empty)
					{
						dataTypeHandle = (HmiObjectHandle)dataTypeHandles[0];
					}
				}
			}

			return dataTypeHandle;
		}

		/// <summary>
		/// Find the AsTypeId for an internal DataType and a Plc.
		/// </summary>
		/// <param name="internalDataType">
		/// DataType class enumeration.
		/// </param>
		/// <param name="plc">
		/// The plc.
		/// </param>
		/// <returns>
		/// Return the AsTypeId or an empty string.
		/// </returns>
		public string FindAsTypeIdForPlc(int internalDataType, string plc)
		{
			if (string.IsNullOrEmpty(plc))
			{
				plc = DataTypeConstants.InternalAsId;
			}

			string typeName = string.Empty;
			this.CreateDataTypes(plc);
			MemberSelector selector = new MemberSelector(new DataTypeInternalFilter(plc, internalDataType), (int)InternalDataTypes.Text == internalDataType ? SORTORDER_DESC : SORTORDER_ASC);
			IList dataTypes = DAHelper.LoadObjects(this, selector, 1, true);
			if (dataTypes != null && 0 < dataTypes.Count && dataTypes[0] is IDataTypeInfoService)
			{
				typeName = (dataTypes[0] as IDataTypeInfoService).AsTypeId;
			}

			return typeName;
		}

		/// <summary>
		/// Gets the localized name of the type.
		/// </summary>
		/// <param name="hmiDataType">
		/// The data type.
		/// </param>
		/// <returns>
		/// localized name of the type.
		/// </returns>
		public string LocalizedName(IHmiDataTypeInternal hmiDataType)
		{
			string localizedName = string.Empty;
			if (hmiDataType != null)
			{
				// compute a key for the dataTypeResourceIdCache
				string dataTypeKeyName = hmiDataType.AsTypeId + hmiDataType.AsId;
				string dataTypeResourceId = string.Empty;
				if (this.dataTypeResourceIdCache != null && this.dataTypeResourceIdCache.Contains(dataTypeKeyName))
				{
					dataTypeResourceId = this.dataTypeResourceIdCache[dataTypeKeyName] as string;
				}
				else if (this.AddressService != null)
				{
					dataTypeResourceId = this.AddressService.GetDataTypeResourceId(hmiDataType.AsId, hmiDataType.AsTypeId);
					if (this.dataTypeResourceIdCache == null)
					{
						this.dataTypeResourceIdCache = new Hashtable();
					}
					this.dataTypeResourceIdCache[dataTypeKeyName] = dataTypeResourceId;
				}
				// Without a resource id, or without the address service, the stored object name is
				// used instead.
				if (!string.IsNullOrEmpty(dataTypeResourceId) && this.AddressService != null)
				{
					localizedName = this.AddressService.GetLocalizedDataType(hmiDataType.AsId, hmiDataType.AsTypeId, dataTypeResourceId);
				}
				else
				{
					localizedName = hmiDataType.Name;
				}
			}
			return localizedName;
		}

		/// <summary>
		/// Create DataTypes for a specific Driver
		/// </summary>
		/// <param name="driver">
		/// The driver.
		/// </param>
		/// <returns>
		/// true if new datatypes have been created
		/// </returns>
		public bool CreateDataTypes(string driver)
		{
			bool activatedDataTypes = false;
			if (string.IsNullOrEmpty(driver) == false)
			{
				// Each driver is checked at most once per manager lifetime. The driver is cached
				// even when nothing was created, for example when types already existed or the
				// address service is missing. A later call then does nothing, even if the service
				// becomes available.
				if (this.checkedDriversCache == null || this.checkedDriversCache.Contains(driver) == false)
				{
					MemberSelector selector = Selector.Create(string.Format(DataTypeManager.FILTER_ALL, driver), null);
					// Types are created only when the driver has no non-deleted type at all. A
					// driver that is partly populated is never completed here.
					if (this.GetObjectCount(selector) <= 0)
					{
						if (this.AddressService != null)
						{
							IList dataTypes = this.AddressService.DataTypes(driver);
							this.CreateDataTypeInstances(dataTypes, false);
							activatedDataTypes = true;
						}
					}

					if (this.checkedDriversCache == null)
					{
						this.checkedDriversCache = new ArrayList();
					}

					this.checkedDriversCache.Add(driver);
				}
			}

			return activatedDataTypes;
		}

		/// <summary>
		/// Create internal data types.
		/// </summary>
		/// <param name="newType">
		/// Type to create.
		/// </param>
		/// <param name="checkExist">
		/// The check exist.
		/// </param>
		/// <param name="sortIndex">
		/// Standard SortIndex
		/// </param>
		public void CreateInternalDataType(Type newType, bool checkExist, int sortIndex)
		{
			IHmiDataTypeInternal dataType = Activator.CreateInstance(newType) as IHmiDataTypeInternal;
			if (dataType != null)
			{
				string asTypeId = dataType.AsTypeId;
				string asId = dataType.AsId;
				string uniqueName = this.CreateUniqueName(asTypeId, asId);
				bool identifyByAsId = this.FindHmiDataType(asTypeId, asId);
				// When checkExist is false, the type is created without regard to the lookup
				// result.
				if (checkExist == false || identifyByAsId == false)
				{
					IDictionary init = null;
					init = new ListDictionary();
					init.Add("undeletable", true);
					init.Add("constant", true);
					init.Add("sortIndex", sortIndex);
					// Creating is set only around the copy. If the copy throws, it stays set.
					this.Creating = true;
					this.CopyHmiObject(dataType, HmiObjectHandle.Empty, uniqueName, init);
					this.Creating = false;
				}
			}
		}

		/// <summary>
		/// Update internal data types.
		/// </summary>
		/// <param name="existDataType">
		/// Exist data type.
		/// </param>
		private void UpdateInternalDataType(IHmiDataTypeInternal existDataType)
		{
			if (existDataType == null)
			{
				return;
			}

			// Determine the type of the current data type
			string newType = null;

			switch ((InternalDataTypes)existDataType.InternalDataType)
			{
				case InternalDataTypes.Char:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.CharDataType";
					break;
				case InternalDataTypes.Byte:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.ByteDataType";
					break;
				case InternalDataTypes.Short:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.IntDataType";
					break;
				case InternalDataTypes.UShort:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.UIntDataType";
					break;
				case InternalDataTypes.Int:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.LongDataType";
					break;
				case InternalDataTypes.UInt:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.ULongDataType";
					break;
				case InternalDataTypes.Float:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.FloatDataType";
					break;
				case InternalDataTypes.Double:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.DoubleDataType";
					break;
				case InternalDataTypes.Bit:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.BoolDataType";
					break;
				case InternalDataTypes.Text:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.StringDataType";
					break;
				case InternalDataTypes.DateTime:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.DateTimeDataType";
					break;
				case InternalDataTypes.Raw:
					newType = "Siemens.Welrator.Hmi.Utah.Tag.RawDataDataType";
					break;
				default:
					break;
			}

			// Is this an external datatype?
			if (newType == null)
			{
				return;
			}

			// Get new type!
			IHmiDataTypeInternal newDataType = Activator.CreateInstance(Common.Base.TypeResolver.Resolve(newType)) as IHmiDataTypeInternal;
			if (newDataType != null)
			{
				string uniqueName = this.CreateUniqueName(newDataType.AsTypeId, newDataType.AsId);

				IDictionary init = new ListDictionary();
				init["TypeClass"] = newDataType.TypeClass;
				init["ByteCount"] = newDataType.ByteCount;
				init["BitCount"] = newDataType.BitCount;
				init["LowestBitNumber"] = newDataType.LowestBit();
				init["HighestBitNumber"] = newDataType.HighestBit();
				init["BitOrder"] = newDataType.BitOrder();
				init["ByteOrder"] = newDataType.ByteOrder();
				init["WordOrder"] = newDataType.WordOrder();
				init["IsSigned"] = newDataType.IsSinged();
				init["DefaultLimitLow"] = newDataType.DefaultLimitLow;
				init["DefaultLimitHigh"] = newDataType.DefaultLimitHigh;
				init["InternalDataType"] = newDataType.InternalDataType;
				init["AreaPointerValid"] = newDataType.AreaPointerValid;

				// Tags are refreshed only when at least one property actually changed.
				if (((HmiDataType)existDataType).UpdateProperties(init))
				{
					// update hmi tags which reference this data type.
					this.UpdateTags(existDataType);
				}
			}
		}

		/// <summary>
		/// Update existing external data types.
		/// </summary>
		/// <param name="existDataType">Data type</param>
		/// <param name="dtList">Exist data type infos.</param>
		private void UpdateExternalDataType(IHmiDataTypeInternal existDataType, IList dtList)
		{
			if (dtList == null || existDataType == null)
			{
				return;
			}

			string referringAsTypeId = existDataType.AsTypeId;
			string referringAsId = existDataType.AsId;
			string referringUniqueName = this.CreateUniqueName(referringAsTypeId, referringAsId);

			foreach (VelvoTroDataTypeInfo dt in dtList)
			{
				if (dt != null)
				{
					string typeName = dt.TypeName;
					string plcId = dt.PlcId;
					// The match is exact and case-sensitive on both type name and controller id.
					// Only the first match is applied.
					if (typeName == referringAsTypeId && plcId == referringAsId)
					{
						IDictionary init = new ListDictionary();
						int byteCount = (int)dt.SizeInBit / 8;
						// Same rounding as at creation: 17 bits gives 2 bytes, because a remainder
						// of one bit is not rounded up; 20 bits gives 3 bytes.
						if (dt.SizeInBit % 8 > 1)
						{
							byteCount ++;
						}

						init["TypeClass"] = DataTypeClass.Struct;
						init["ByteCount"] = byteCount;
						init["BitCount"] = (int)dt.SizeInBit;
						init["DefaultValue"] = dt.DefaultValue.ToString();
						init["LowestBitNumber"] = dt.LowestBitNumber;
						init["HighestBitNumber"] = dt.LowestBitNumber + (int)dt.SizeInBit - 1;
						init["BitOrder"] = dt.BitOrder;
						init["ByteOrder"] = dt.ByteOrder;
						init["WordOrder"] = dt.WordOrder;
						init["IsSigned"] = dt.Signed;
						init["DefaultLimitLow"] = dt.LowLimit.ToString();
						init["DefaultLimitHigh"] = dt.HighLimit.ToString();
						init["InternalDataType"] = (int)dt.InternalDataType;
						init["AreaPointerValid"] = dt.AreaPointerValid;

						if (((HmiDataType)existDataType).UpdateProperties(init))
						{
							// update hmi tags which reference this data type.
							this.UpdateTags(existDataType);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Update references to the data type.
		/// </summary>
		/// <param name="existDataType">Data type</param>
		private void UpdateTags(IHmiObject existDataType)
		{
			if (existDataType != null)
			{
				if (existDataType.BackReferences != null)
				{
					IHmiObjectReferences backReferences = existDataType.BackReferences;
					if (backReferences != null)
					{
						IList tags = ((IHmiObjectReferencesEx)backReferences).GetReferencingObjects(TypeResolver.Tag, true);
						if (tags != null && 0 < tags.Count)
						{
							foreach (object tag in tags)
							{
								IModificationSupport hmiTag = tag as IModificationSupport;
								if (hmiTag != null)
								{
									// After the global read, the referenced object contains the correct language dependend properties.
									hmiTag.ReferredObjectChanged(existDataType, null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Create internal pre defined data type instances.
		/// </summary>
		/// <param name="checkExist">
		/// The check exist.
		/// </param>
		private void AddInternalDataTypes(bool checkExist)
		{
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.CharDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 0);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.ByteDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 1);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.IntDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 2);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.UIntDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 3);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.LongDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 4);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.ULongDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 5);
			// Indices 6 and 7 are not used here.
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.FloatDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 8);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.DoubleDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 9);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.BoolDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 10);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.StringDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 11);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.DateTimeDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 12);
			this.CreateInternalDataType(Common.Base.TypeResolver.Resolve("Siemens.Welrator.Hmi.Utah.Tag.RawDataDataType"), checkExist, DataTypeManager.MinInternalSortIndex + 13);
		}

		/// <summary>
		/// Add external pre defined data type instances.
		/// </summary>
		/// <param name="isOpened">
		/// The is Opened.
		/// </param>
		private void AddExternalDataTypes(bool isOpened)
		{
			if (this.AddressService != null)
			{
				IList dtList = this.AddressService.DataTypes();
				this.CreateDataTypeInstances(dtList, isOpened);
			}
		}

		/// <summary>
		/// Find a datatype.
		/// </summary>
		/// <param name="asTypeId">
		/// The data type name.
		/// </param>
		/// <param name="asId">
		/// The AS ID.
		/// </param>
		/// <returns>
		/// True if a match has been found, else false
		/// </returns>
		private bool FindHmiDataType(string asTypeId, string asId)
		{
			bool match = false;

			MemberSelector selector = new MemberSelector(new DataTypeNameFilter(asId, asTypeId), null);

			int countOfDts = this.GetObjectCount(selector);
			if (0 < countOfDts)
			{
				match = true;
			}

			return match;
		}

		/// <summary>
		/// Create a unique data type name.
		/// </summary>
		/// <param name="asTypeId">
		/// Name of the type.
		/// </param>
		/// <param name="asId">
		/// Id is the same as the name of the PLC.
		/// </param>
		/// <returns>
		/// The type name and the AS ID joined by a dot.
		/// </returns>
		private string CreateUniqueName(string asTypeId, string asId)
		{
			// Example: type "Int" on controller "PLC_1" gives "Int.PLC_1". The name is unique only
			// as long as the pair is.
			return string.Format("{0}.{1}", asTypeId, asId);
		}

		/// <summary>
		/// Gets the address service.
		/// </summary>
		private IAddressService AddressService
		{
			get
			{
				// The service is resolved lazily and stays null until the context can supply it.
				// Every caller must allow for null.
				if (this.addressService == null)
				{
					if (this.Context != null)
					{
						this.addressService = this.Context.GetService(typeof(IAddressService)) as IAddressService;
					}
				}
				return this.addressService;
			}
		}

		#endregion
	}
}
