using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Logic;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.DataBinding.Containers;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.Rse.Logic.__res;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
	/// <summary>
	/// Collection for Dynogrid class.
	/// </summary>
	public class UserBlockDataCollectionCollection : List<IPropertyContainer>, IUserBlockDataCollection
	{
		#region Fields
		/// <summary>
		/// Built once when the type is first used and shared by every instance, so it must never be
		/// changed. Code that edits or removes default entries builds its own copy with
		/// CreateListOfDefaultParameters instead.
		/// </summary>
		private static readonly List<SingleUserBlockParameterData> s_DefaultParameters = CreateListOfDefaultParameters();

		/// <summary>
		/// String for the Integration Model, table for the comment.
		/// </summary>
		private const String c_Comment = "Comment";

		/// <summary>
		/// This field holds the instance data.
		/// </summary>
		private IRseInstanceData m_InstanceData;

		/// <summary>
		/// This field holds the RseBlockService.
		/// </summary>
		private IRseBlockService m_RseBlockService;

		/// <summary>
		/// This field holds the BlockService.
		/// </summary>
		private IBlockService m_BlockService;

		/// <summary>
		/// This field holds the user block service information.
		/// </summary>
		private IUserBlockServiceProvider m_UserBlockService;

		/// <summary>
		/// Initialization done?
		/// </summary>
		private Boolean m_InitCalled;

		/// <summary>
		/// Here we hold all the data for the declaration table, whether it is from the configuration data or the real existing parameter data.
		/// </summary>
		private List<SingleUserBlockParameterData> m_ExistingSingleUserBlockParameterDatas;

		/// <summary>
		/// If this is true, the dynogrid displays data which is not created by calling the UpdateParameterlist yet, which is the case if the block does not exist yet.
		/// </summary>
		private Boolean m_ConfigurationForNotExistingBlock;

		/// <summary>
		/// flag to indicate if this object was disposed already
		/// </summary>
		private Boolean m_Disposed;
		#endregion

		#region Events

		public event CollectionChangedEventHandler CollectionChangedEvent;
		
		#endregion

		#region Properties

		/// <summary>
		/// Gets if the configuration data is created for a block that does not exist, or if the data is from the existing block
		/// </summary>
		/// <value>
		///   <c>true</c> if [configuration for not existing block]; <c>false</c>, otherwise.
		/// </value>
		public Boolean ConfigurationForNotExistingBlock
		{
			get
			{
				return m_ConfigurationForNotExistingBlock;
			}
		}

		/// <summary>
		/// Gets the existing user block parameter datas.
		/// </summary>
		/// <value>The existing user block parameter datas.</value>
		public List<SingleUserBlockParameterData> ExistingSingleUserBlockParameterDatas
		{
			// Returns the live list, not a copy. It is replaced whenever defaults are rebuilt.
			get
			{
				return m_ExistingSingleUserBlockParameterDatas;
			}
		}

		/// <summary>
		/// Gets the default parameters.
		/// </summary>
		/// <value>The default parameters.</value>
		private static List<SingleUserBlockParameterData> DefaultParameters
		{
			get
			{
				return s_DefaultParameters;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UserBlockDataCollectionCollection"/> class.
		/// </summary>
		public UserBlockDataCollectionCollection()
		{
			m_ExistingSingleUserBlockParameterDatas = new List<SingleUserBlockParameterData>();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets all source 
		/// Note: This methods is used by all variables the user can map to the generated user block.
		/// This includes constants and cell arguments, which are not stored anywhere.
		/// Therefore the instance data variable cannot be used.
		/// Instead a static collection of default parameters are used.
		/// </summary>
		/// <param name="userBlockInterfaceData">a type data information of the user block interface data</param>
		/// <returns>Collection of possible mapping variables</returns>
		public IList<VariableLogicalKey> GetPossibleMappingsDescriptions(IUserBlockInterfaceDataPropertyContainer userBlockInterfaceData)
		{
			if (userBlockInterfaceData == null)
			{
				throw new ArgumentNullException("userBlockInterfaceData");
			}

			// The empty key always comes first, so "no mapping" is offered for every row. After it
			// come the defaults whose type string equals the row's type, in default order. A WORD
			// row gets 7 entries: Empty plus LogAdr, TextlistId, ErrorNo, ChannelNo, ErrClass and
			// HErrClass. A BOOL row gets 3: Empty, EV_C and Channel_Error.
			IList<VariableLogicalKey> possibleMappings = new List<VariableLogicalKey>(){VariableLogicalKey.Empty};
			foreach(SingleUserBlockParameterData defaultParameterData in UserBlockDataCollectionCollection.DefaultParameters)
			{
				if(defaultParameterData.VariableType == userBlockInterfaceData.SingleParameterData.VariableType)
				{
					possibleMappings.Add(defaultParameterData.VarLogicalKey);
				}
			}
			return possibleMappings;
		}

		/// <summary>
		/// Changes the position.
		/// </summary>
		/// <param name="sourceUserBlockinterfaceIdentifier">The source user blockinterface identifier.</param>
		/// <param name="destinationUserBlockinterfaceIdentifier">The destination user blockinterface identifier.</param>
		public void ChangePosition(int sourceUserBlockinterfaceIdentifier, int destinationUserBlockinterfaceIdentifier)
		{
			// Equal identifiers do nothing: nothing is persisted and no events are raised. If
			// either identifier is not found, nothing happens either.
			if (sourceUserBlockinterfaceIdentifier != destinationUserBlockinterfaceIdentifier)
			{
				IUserBlockInterfaceDataPropertyContainer source = null;
				IUserBlockInterfaceDataPropertyContainer destination = null;

				foreach (IUserBlockInterfaceDataPropertyContainer containerEntry in this)
				{
					// The else-if stops one row from matching both source and destination. The
					// scan stops once both are found.
					if(containerEntry.UserBlockInterfaceDataIdentifier == sourceUserBlockinterfaceIdentifier)
					{
						source = containerEntry;
						if(destination != null)
						{
							break;
						}
					}
					else if(containerEntry.UserBlockInterfaceDataIdentifier == destinationUserBlockinterfaceIdentifier)
					{
						destination = containerEntry;
						if(source != null)
						{
							break;
						}
					}
				}
				
				if (source != null && destination != null)
				{
					ChangePosition(source, destination);
				}
			}
		}

		/// <summary>
		/// Initializes the collection with the instance data and the required services.
		/// </summary>
		/// <param name="instanceData">an instanceData</param>
		/// <param name="serviceProvider">a serviceProvider</param>
		public void Init(IRseInstanceData instanceData, IServiceProvider serviceProvider)
		{
			#region Preconditions

			if (serviceProvider == null)
			{
				throw new System.ArgumentNullException("serviceProvider");
			}

			if (m_InitCalled)
			{
				throw new System.InvalidOperationException("Reinitalization not supported.");
			}

			#endregion Preconditions

			if(m_InitCalled)
			{
				throw new System.InvalidOperationException("Allready initalised. Reinit not supported.");
			}
			m_InitCalled = true;


			// m_InitCalled is already set at this point, so a call that throws here still makes
			// every later Init throw.
			m_InstanceData = instanceData ?? throw new System.ArgumentNullException("instanceData");

			m_RseBlockService = (IRseBlockService)serviceProvider.GetService(typeof(IRseBlockService));
			m_UserBlockService = (IUserBlockServiceProvider)serviceProvider.GetService(typeof(IUserBlockServiceProvider));
			m_BlockService = (IBlockService)serviceProvider.GetService(typeof(IBlockService));

			// These handlers are removed only by Dispose(true).
			m_InstanceData.SettingsProxy.CallUserBlockChanged += CallUserBlockChangedHandler;
			m_InstanceData.SettingsProxy.UserFBBlockNumberChanged += UserFBBlockNumberChanged;

			// The first build does not persist defaults. Its rows are added without raising
			// CollectionChangedEvent.
			CreateInterfaceRepresentationData(false);

			foreach (var userBlockInterfaceDataEntry in GetIUserInterfaceDataInstances())
			{
				Add(userBlockInterfaceDataEntry);
			}
		}

		/// <summary>
		/// Creation is allowed when there is not exactly one DB. With exactly one DB, it is allowed
		/// only when there is also exactly one FB and the DB is its instance DB.
		/// dbIsAlreadyInstanceDBOfFB can be true only in that case.
		/// </summary>
		private void CheckIfUserDBHasToBeCreated(IRSECoreObject[] fbBlock, IRSECoreObject[] dbBlock, out bool creationOfBlocksAllowed, out bool dbIsAlreadyInstanceDBOfFB)
		{
			dbIsAlreadyInstanceDBOfFB = false;
			if (dbBlock != null && dbBlock.Length == 1)
			{
				if (fbBlock != null && fbBlock.Length == 1)
				{
					dbIsAlreadyInstanceDBOfFB = m_UserBlockService.IsDBInstanceDBOfFB(dbBlock[0], fbBlock[0]);
					if (dbIsAlreadyInstanceDBOfFB == false)
					{
						creationOfBlocksAllowed = false;
					}
					else
					{
						creationOfBlocksAllowed = true;
					}	
				}
				else
				{
					creationOfBlocksAllowed = false;
				}
			}
			else
			{
				creationOfBlocksAllowed = true;
			}
		}

		/// <summary>
		/// This runs only if errorInfo is accepted on entry; otherwise it returns 0 and leaves
		/// errorInfo unchanged. The result is the number of rows, even when the check stops early.
		/// errorInfo holds the first failure.
		/// </summary>
		private int CheckInterfaceParameters(ErrorInfo errorInfo)
		{
			int numberOfArgumentsMapped = 0;
			if (errorInfo.ErrorState == ErrorState.InputAccepted)
			{
				ReadOnlyCollection<IPropertyContainer> userInterfaceData = new ReadOnlyCollection<IPropertyContainer>(this);
				numberOfArgumentsMapped = userInterfaceData.Count;
				for (int entryIterator = 0; entryIterator < numberOfArgumentsMapped; entryIterator++)
				{
					IPropertyAdapter currentUserBlockInterfaceMappingRequiered = userInterfaceData[entryIterator]["UserBlockInterfaceMappingRequiered"];
					// For a block that does not exist yet, only rows that require mapping are
					// checked, first the argument name and then the comment.
					if (m_ConfigurationForNotExistingBlock)
					{
						if ((Boolean)currentUserBlockInterfaceMappingRequiered.PropertyValue)
						{
							IPropertyAdapter currentUserBlockInterfaceMappedArgumentName = userInterfaceData[entryIterator]["UserBlockInterfaceMappedArgumentName"];
							IPropertyValidateValue mappedArgumentNameValidation = currentUserBlockInterfaceMappedArgumentName as IPropertyValidateValue;
							if (mappedArgumentNameValidation != null)
							{
								mappedArgumentNameValidation.ValidateValue(
									currentUserBlockInterfaceMappedArgumentName.PropertyValue,
									null,
									null,
									errorInfo);
							}
							else
							{
								// Without a validator the row counts as accepted, which also
								// clears any earlier state.
								errorInfo.ErrorState = ErrorState.InputAccepted;	
							}

							if (errorInfo.ErrorState == ErrorState.InputAccepted)
							{
								IPropertyAdapter currentUserBlockInterfaceComment = userInterfaceData[entryIterator]["UserBlockInterfaceComment"];
								IPropertyValidateValue commentValidation = currentUserBlockInterfaceComment as IPropertyValidateValue;
								if (commentValidation != null)
								{
									commentValidation.ValidateValue(
										currentUserBlockInterfaceComment.PropertyValue,
										null,
										null,
										errorInfo);
								}
								else
								{
									errorInfo.ErrorState = ErrorState.InputAccepted;	
								}

								if (errorInfo.ErrorState != ErrorState.InputAccepted)
								{
									break;
								}
							}
							else
							{
								break;
							}
						}
					}
					else
					{
						// For an existing block, any row without a required mapping fails the
						// whole check with ErrorState.Empty.
						if ((Boolean)currentUserBlockInterfaceMappingRequiered.PropertyValue == false)
						{
							errorInfo.ErrorState = ErrorState.Empty;
							errorInfo.ErrorDescription = CreateMLS("BusinessLogicUserBlock_NotAllInterfaceArgumentsMapped").ToString(CultureInfo.InvariantCulture);
							break;
						}
						else
						{
							IPropertyAdapter currentUserBlockInterfaceComment = userInterfaceData[entryIterator]["UserBlockInterfaceComment"];
							IPropertyValidateValue commentValidation = currentUserBlockInterfaceComment as IPropertyValidateValue;
							if (commentValidation != null)
							{
								commentValidation.ValidateValue(
									currentUserBlockInterfaceComment.PropertyValue,
									null,
									null,
									errorInfo);
							}
							else
							{
								errorInfo.ErrorState = ErrorState.InputAccepted;	
							}
						}

						if (errorInfo.ErrorState != ErrorState.InputAccepted)
						{
							break;
						}
					}
				}
			}
			return numberOfArgumentsMapped;
		}

		/// <summary>
		/// Four checks run in order: FB name, FB number, DB name, DB number. Each runs only if the
		/// one before it was accepted. Each out argument replaces errorInfo, so the result is the
		/// first failure or the last acceptance. Input that is not accepted is returned unchanged.
		/// </summary>
		private ErrorInfo CheckBlockExist(ErrorInfo errorInfo)
		{
			if (errorInfo.ErrorState == ErrorState.InputAccepted)
			{
				m_RseBlockService.ValidateBlockName(
					m_InstanceData,
					m_InstanceData.SettingsProxy,
					m_InstanceData.CpuCoreObject,
					m_InstanceData.SettingsProxy.UserFBBlockName,
					m_InstanceData.SettingsProxy.MaxUserFBBlockNameLength,
					RseBlockClassType.FB,
					DBType.UserBlockDB,
					out errorInfo);
			}

			if (errorInfo.ErrorState == ErrorState.InputAccepted)
			{
				m_RseBlockService.ValidateBlockNumber(
					m_InstanceData,
					m_InstanceData.SettingsProxy,
					m_InstanceData.CpuCoreObject,
					m_InstanceData.SettingsProxy.UserFBBlockNumber,
					RseBlockClassType.FB,
					DBType.UserBlockDB,
					out errorInfo);
			}

			if (errorInfo.ErrorState == ErrorState.InputAccepted)
			{
				m_RseBlockService.ValidateBlockName(
					m_InstanceData,
					m_InstanceData.SettingsProxy,
					m_InstanceData.CpuCoreObject,
					m_InstanceData.SettingsProxy.UserDBBlockName,
					m_InstanceData.SettingsProxy.MaxUserDBBlockNameLength,
					RseBlockClassType.DB,
					DBType.UserBlockDB,
					out errorInfo);
			}

			if (errorInfo.ErrorState == ErrorState.InputAccepted)
			{
				m_RseBlockService.ValidateBlockNumber(
					m_InstanceData,
					m_InstanceData.SettingsProxy,
					m_InstanceData.CpuCoreObject
					,m_InstanceData.SettingsProxy.UserDBBlockNumber,
					RseBlockClassType.DB,
					DBType.UserBlockDB,
					out errorInfo);
			}

			return errorInfo;
		}

		/// <summary>
		/// interface I Disposable disposing
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		//Anzeige aktualisieren, u.A.
		/// <summary>
		/// Called when [block changed].
		/// </summary>
		/// <param name="sender">the src</param>
		/// <param name="e">a event</param>
		private void UserFBBlockNumberChanged(object sender, RseSettingChangedEventArgs e)
		{
			//Because the filling process already uses the SettingsProxy, we cannot have changes in there during this process (With AW, we have two threads on AW, one for the user input and one on the Stl-Filling)
			if (e.ObjectChangedEventArgs.CreatedDuringUndo == false)
			{
				// Replacing the persisted arguments with an empty blob makes the rebuild derive a
				// fresh mapping for the new number instead of reusing rows stored for the old one.
				m_InstanceData.SettingsProxy.UserBlockInterfaceArguments = new CoreArrayCoreXmlBlob();
				m_ExistingSingleUserBlockParameterDatas.Clear();
				UpdateListAndFireGridEvents(true);
			}
		}

		private void CallUserBlockChangedHandler(object sender, RseSettingChangedEventArgs e)
		{
			// Unlike a number change, the persisted arguments are kept here, so the rebuild can
			// reuse them.
			UpdateListAndFireGridEvents(true);
		}

		/// <summary>
		/// The order matters. Removal events are built from the current rows before Clear, because
		/// Clear empties them. The data is rebuilt before PrepareAddArguments, which refills this
		/// collection.
		/// </summary>
		private void UpdateListAndFireGridEvents(bool persistData)
		{
			List<CoreObjectCollectionEventArgs> removeArguments = PrepareRemoveArguments();
			Clear();
			OnCollectionChanged(this, new CoreObjectCollectionChangedEventArgs(removeArguments));

			CreateInterfaceRepresentationData(persistData);

			List<CoreObjectCollectionEventArgs> addArguments = PrepareAddArguments();
			OnCollectionChanged(this, new CoreObjectCollectionChangedEventArgs(addArguments));
		}

		/// <summary>
		/// This also adds every new container to this collection. Calling it without a prior Clear
		/// would duplicate the rows.
		/// </summary>
		private List<CoreObjectCollectionEventArgs> PrepareAddArguments()
		{
			List<IUserBlockInterfaceDataPropertyContainer> interfaceData = GetIUserInterfaceDataInstances();
			List<CoreObjectCollectionEventArgs> argsList = new List<CoreObjectCollectionEventArgs>(interfaceData.Count);

			int elementIndex = 0;
			foreach (IUserBlockInterfaceDataPropertyContainer entry in interfaceData)
			{
				CoreObjectCollectionEventArgs userBlockInterfaceDataEventArgs = new CoreObjectCollectionEventArgs(
					new CoreObjectEventArgs((Siemens.Automation.ObjectFrame.ICoreObject)m_InstanceData.CpuCoreObject.TheObject), CollectionEventReason.ItemInserted, 0, elementIndex++);

				argsList.Add(userBlockInterfaceDataEventArgs);
				Add(entry);
			}
			return argsList;
		}

		private List<CoreObjectCollectionEventArgs> PrepareRemoveArguments()
		{
			List<CoreObjectCollectionEventArgs> argsList = new List<CoreObjectCollectionEventArgs>();
			int elementIndex = 0;
			foreach (IUserBlockInterfaceDataPropertyContainer entry in this)
			{
				CoreObjectCollectionEventArgs userBlockInterfaceDataEventArgs = new CoreObjectCollectionEventArgs(
					new CoreObjectEventArgs((Siemens.Automation.ObjectFrame.ICoreObject)m_InstanceData.CpuCoreObject.TheObject), CollectionEventReason.ItemDeleted, elementIndex++, 0);
				argsList.Add(userBlockInterfaceDataEventArgs);
			}
			return argsList;
		}

		/// <summary>
		/// Determines whether the parameters of an existing block can be mapped onto the default parameters.
		/// </summary>
		/// <param name="existingParameterDataList">The parameter data list of the user (Maybe in any order!).</param>
		/// <returns>
		///   <c>true</c> if every parameter type matches an unused default parameter; otherwise, <c>false</c>.
		/// </returns>
		private static bool CanTheExistingParameterBeMapped(List<SingleUserBlockParameterData> existingParameterDataList)
		{
			if (existingParameterDataList == null)
			{
				throw new ArgumentNullException("existingParameterDataList");
			}

			bool parametersCanBeMapped = false;
			if(existingParameterDataList.Count > 0 && existingParameterDataList.Count <= DefaultParameters.Count)
			{
				List<String> unusedDefaultParameterNames = new List<String>();
				foreach(SingleUserBlockParameterData defaultParameterData in DefaultParameters)
				{
					unusedDefaultParameterNames.Add(defaultParameterData.VariableType);
				}

				parametersCanBeMapped = true;
				foreach(SingleUserBlockParameterData parameterData in existingParameterDataList)
				{
					String actualParameterName = parameterData.VariableType;
					// A null type rejects the whole list. An empty type is skipped: it still
					// counts toward the length limit but takes no default.
					if(actualParameterName == null)
					{
					 parametersCanBeMapped = false;
						break;
					}

					if(actualParameterName.Length > RseLogicConstants.ZeroLength)
					{
						int unusedParameterIndex = unusedDefaultParameterNames.IndexOf(actualParameterName);
						if(unusedParameterIndex != -1)
						{
							unusedDefaultParameterNames.RemoveAt(unusedParameterIndex);
						}
						else
						{
							parametersCanBeMapped = false;
							break;
						}
					}
				}
			}
			return parametersCanBeMapped;
		}

		/// <summary>
		/// Gets an IUserInterfaceData of each parameter, of which arguments are persisted
		/// </summary>
		/// <returns>List of IUserInterfaceData arguments, of which arguments are persisted</returns>
		private List<IUserBlockInterfaceDataPropertyContainer> GetIUserInterfaceDataInstances()
		{
			List<IUserBlockInterfaceDataPropertyContainer> iUserInterfaceDataPropertyContainer = new List<IUserBlockInterfaceDataPropertyContainer>();
			for (int iteratorCountIUserInterfaceData = 0; iteratorCountIUserInterfaceData < m_ExistingSingleUserBlockParameterDatas.Count; iteratorCountIUserInterfaceData++)
			{
				IUserBlockInterfaceDataPropertyContainer newIUserInterfaceContainer = (IUserBlockInterfaceDataPropertyContainer)InstanceFactory.CreateInstance(typeof(IUserBlockInterfaceDataPropertyContainer));
				newIUserInterfaceContainer.Init(m_ExistingSingleUserBlockParameterDatas[iteratorCountIUserInterfaceData],iteratorCountIUserInterfaceData, m_InstanceData);
				iUserInterfaceDataPropertyContainer.Add(newIUserInterfaceContainer);
			}
			return iUserInterfaceDataPropertyContainer;
		}

		/// <summary>
		/// Adds the parameter data to list.
		/// </summary>
		/// <param name="parameterList">The parameter list.</param>
		/// <param name="positionNumber">The position number.</param>
		/// <param name="isUsed">if set to <c>true</c> [is used].</param>
		/// <param name="argumentName">Name of the argument.</param>
		/// <param name="argumentType">Type of the argument.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <param name="comment">The comment.</param>
		/// <param name="blockVariableLogicalKey">the logical key of the corresponding block variable</param>
		/// <param name="userBlockFBNumber">the number of the corresponding user block</param>
		private static void AddParameterDataToList(List<SingleUserBlockParameterData> parameterList, int positionNumber, Boolean isUsed,
			String argumentName, String argumentType, String initialValue, MultiLanguageString comment,
			VariableLogicalKey blockVariableLogicalKey,int userBlockFBNumber)
		{
			// Pads the list with blank entries so that positionNumber is a valid index.
			FillSingleUserBlockParameterDataListIfNecessary(parameterList, positionNumber);

			SingleUserBlockParameterData  singleUserBlockParameterData = parameterList[positionNumber];
			singleUserBlockParameterData.IsUsed = isUsed;
			singleUserBlockParameterData.VariableName = argumentName;
			singleUserBlockParameterData.VariableType = argumentType;
			singleUserBlockParameterData.InitialValue = initialValue;
			// The comment is stored as its invariant-culture string.
			singleUserBlockParameterData.Comment = comment.ToString(CultureInfo.InvariantCulture);
			singleUserBlockParameterData.VarLogicalKey = blockVariableLogicalKey;
			singleUserBlockParameterData.UserBlockFBNumber = userBlockFBNumber;
		}

		/// <summary>
		/// Resets the declaration configuration.
		/// </summary>
		/// <param name="persistCreatedData">try [to persist created data]; <c>false</c>, otherwise.</param>
		private void CreateInterfaceRepresentationData(bool persistCreatedData)
		{
			// Set back to true only where defaults are created or persisted rows for a block that
			// does not exist yet are reused.
			m_ConfigurationForNotExistingBlock = false;
			IRseSettingsProxy rseSettings = m_InstanceData.SettingsProxy;

			int fbBlockNumber = rseSettings.UserFBBlockNumber;
			IRSECoreObject[] userBlock = m_InstanceData.CpuCoreObject.FindBlockByAddress(
				m_BlockService,
				RseBlockClassType.FB,
				fbBlockNumber);

			// For a block that exists but reports no parameters, the list is emptied and the grid
			// shows no rows.
			if (userBlock != null && userBlock.Length > 0)
			{
				List<SingleUserBlockParameterData> realUserBlockParameterDatas = m_UserBlockService.GetFBParameterInfoDataInformation(
					m_InstanceData.CpuCoreObject,
					fbBlockNumber);

				if (realUserBlockParameterDatas != null && realUserBlockParameterDatas.Count > 0)
				{
					HandleDataOfAlreadyExistingBlockArgumentData(persistCreatedData, realUserBlockParameterDatas);
				}
				else
				{
					m_ExistingSingleUserBlockParameterDatas.Clear();
				}
			}
			else
			{
				if (rseSettings.UserBlockInterfaceArguments.Count > 0)
				{
					SingleUserBlockParameterData existingInterfaceItem = rseSettings.GetUserBlockInterfaceArgumentData(0);
					// Only the first persisted row is checked. Persisted rows are reused only when
					// it carries the current FB number and was not already used to generate an
					// interface. In every other case the defaults are rebuilt.
					if (existingInterfaceItem.UserBlockFBNumber != fbBlockNumber || existingInterfaceItem.DataUsedForInterfaceGeneration)
					{
						SetDefaultInterfaceData(persistCreatedData);
					}
					else
					{
						m_ExistingSingleUserBlockParameterDatas.Clear();
						for (int i = 0; i < rseSettings.UserBlockInterfaceArguments.Count; i++)
						{
							existingInterfaceItem = rseSettings.GetUserBlockInterfaceArgumentData(i);
							m_ExistingSingleUserBlockParameterDatas.Add(existingInterfaceItem);
						}
						m_ConfigurationForNotExistingBlock = true;
					}
				}
				else
				{
					SetDefaultInterfaceData(persistCreatedData);
				}
			}
		}

		private void HandleDataOfAlreadyExistingBlockArgumentData(bool persistCreatedData, List<SingleUserBlockParameterData> realUserBlockParameterDatas)
		{
			bool arePararametersValid = CanTheExistingParameterBeMapped(realUserBlockParameterDatas);

			//outputData of the user or pre configured
			m_ExistingSingleUserBlockParameterDatas.Clear();
			// If the block's parameters cannot be mapped, the list stays empty and the grid shows
			// no rows.
			if ( arePararametersValid)
			{
				List<SingleUserBlockParameterData> parameterDatas = CreateListOfDefaultParameters();

				// Use the mapping data of the user
				for (int existingDataIteratorOutPut = 0; existingDataIteratorOutPut < realUserBlockParameterDatas.Count;
					existingDataIteratorOutPut++)
				{
					SingleUserBlockParameterData singleUserBlockParameterData1 = m_InstanceData.SettingsProxy.GetUserBlockInterfaceArgumentData(existingDataIteratorOutPut);
					// A persisted row that belongs to another FB number is replaced by a blank
					// row. It is not used for this block.
					if(singleUserBlockParameterData1.UserBlockFBNumber != m_InstanceData.SettingsProxy.UserFBBlockNumber)
					{//the data does not belong to the actula block, so data is not valid, because it belongs to the outer world, later writing a block-interface z.B.
						singleUserBlockParameterData1 = new SingleUserBlockParameterData();
					}

					if (existingDataIteratorOutPut < m_ExistingSingleUserBlockParameterDatas.Count)
					{
						m_ExistingSingleUserBlockParameterDatas[existingDataIteratorOutPut] = singleUserBlockParameterData1;
					}
					else
					{
						m_ExistingSingleUserBlockParameterDatas.Add(singleUserBlockParameterData1);
					}
				}

				//all the entries have been repeated, some of them may need to be created, in case they were renamed or the NewBlock button was clicked
				if (m_InstanceData.SettingsProxy.UserBlockInterfaceArguments.Count == 0)
				{
					for (int existingDataIterator = 0; existingDataIterator < m_ExistingSingleUserBlockParameterDatas.Count;
						existingDataIterator++)
					{
						m_ExistingSingleUserBlockParameterDatas[existingDataIterator].Comment =
							realUserBlockParameterDatas[existingDataIterator].Comment;
						m_ExistingSingleUserBlockParameterDatas[existingDataIterator].VariableName =
							realUserBlockParameterDatas[existingDataIterator].VariableName;
						m_ExistingSingleUserBlockParameterDatas[existingDataIterator].VariableType =
							realUserBlockParameterDatas[existingDataIterator].VariableType;

						m_ExistingSingleUserBlockParameterDatas[existingDataIterator].IsUsed = false;
					}

					//initialize default internal mapping
					for (int i = 0; i < m_ExistingSingleUserBlockParameterDatas.Count; i++)
					{
						SingleUserBlockParameterData newVariableData = m_ExistingSingleUserBlockParameterDatas[i];
						SingleUserBlockParameterData tempRemove = null;
						foreach (SingleUserBlockParameterData parameterEntry in parameterDatas)
						{
							if (parameterEntry.VariableName == newVariableData.VariableName &&
								parameterEntry.VariableType == newVariableData.VariableType)
							{
								newVariableData.VarLogicalKey = parameterEntry.VarLogicalKey;
								tempRemove = parameterEntry;
								newVariableData.IsUsed = true;
								break;
							}
						}

						if (tempRemove != null)
						{
							parameterDatas.Remove(tempRemove);
						}
					}

					if (persistCreatedData)
					{
						//write the default mapping in the Settings
						for (int i = 0; i < m_ExistingSingleUserBlockParameterDatas.Count; i++)
						{
							// The current FB number is stamped on each row so the FB-number check
							// on the next rebuild keeps these rows instead of blanking them.
							SingleUserBlockParameterData newVariableData = m_ExistingSingleUserBlockParameterDatas[i];
							newVariableData.UserBlockFBNumber = m_InstanceData.SettingsProxy.UserFBBlockNumber;
							m_InstanceData.SettingsProxy.SetUserBlockInterfaceArgumentData(newVariableData, i);
						}
					}
				}
			}
		}

		/// <summary>
		/// This assigns a new list, so any reference taken earlier from
		/// ExistingSingleUserBlockParameterDatas keeps pointing at the old rows.
		/// </summary>
		private void SetDefaultInterfaceData(bool persistCreatedData)
		{
			m_ConfigurationForNotExistingBlock = true;
			m_ExistingSingleUserBlockParameterDatas = CreateListOfDefaultParameters();
			foreach (SingleUserBlockParameterData newVariableData in m_ExistingSingleUserBlockParameterDatas)
			{
				// Replaces the -1 placeholder with the block number currently set.
				newVariableData.UserBlockFBNumber = m_InstanceData.SettingsProxy.UserFBBlockNumber;
			}

			if(persistCreatedData)
			{
				int dataCount = m_ExistingSingleUserBlockParameterDatas.Count;
				for(int i= 0; i < dataCount; i++)
				{
					m_InstanceData.SettingsProxy.SetUserBlockInterfaceArgumentData(m_ExistingSingleUserBlockParameterDatas[i], i);
				}
			}
		}


		/// <summary>
		/// Gives the default user block parameter configuration
		/// </summary>
		/// <returns>the default parameters</returns>
		private static List<SingleUserBlockParameterData> CreateListOfDefaultParameters()
		{
			// Eleven entries at positions 0 to 10. ErrClass and HErrClass start unused and all
			// others start used. Each comment resource id is the logical key followed by
			// "Comment".
			const int rseInterfaceIndexArgument = 0;

			int positionNumber = rseInterfaceIndexArgument;

			//UserBlock not yet created, so no prior settings are available
			int userBlockFBNumber = -1;
			List<SingleUserBlockParameterData> parameters = new List<SingleUserBlockParameterData>();

			AddParameterDataToList(parameters, positionNumber++, true, "EV_C", "BOOL", "FALSE",
				CreateMLS(VariableLogicalKey.EV_CLogicalKey + c_Comment), VariableLogicalKey.EV_CLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "EV_ID", "DWORD", "DW#16#0",
				CreateMLS(VariableLogicalKey.EV_IDLogicalKey + c_Comment), VariableLogicalKey.EV_IDLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "IO_FLAG", "BYTE", "B#16#0",
				CreateMLS(VariableLogicalKey.IO_FLAGLogicalKey + c_Comment), VariableLogicalKey.IO_FLAGLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "LogAdr", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.LogAdrLogicalKey + c_Comment), VariableLogicalKey.LogAdrLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "TextlistId", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.TextlistIdLogicalKey + c_Comment), VariableLogicalKey.TextlistIdLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "ErrorNo", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.ErrorNoLogicalKey + c_Comment), VariableLogicalKey.ErrorNoLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "Channel_Error", "BOOL", "FALSE",
				CreateMLS(VariableLogicalKey.Channel_ErrorLogicalKey + c_Comment), VariableLogicalKey.Channel_ErrorLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "ChannelNo", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.ChannelNoLogicalKey + c_Comment), VariableLogicalKey.ChannelNoLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, false, "ErrClass", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.ErrClassLogicalKey + c_Comment), VariableLogicalKey.ErrClassLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, false, "HErrClass", "WORD", "W#16#0",
				CreateMLS(VariableLogicalKey.HErrClassLogicalKey + c_Comment), VariableLogicalKey.HErrClassLogicalKey,
				userBlockFBNumber);
			AddParameterDataToList(parameters, positionNumber++, true, "SFC_RET_VAL", "INT", "0",
				CreateMLS(VariableLogicalKey.SFC_RET_VALLogicalKey + c_Comment), VariableLogicalKey.SFC_RET_VALLogicalKey,
				userBlockFBNumber);

			return parameters;
		}
		
		/// <summary>
		/// Moves the source row to the destination index and shifts the rows between them by one
		/// place. This is a rotation, not a swap. For [a,b,c,d,e], moving 1 to 4 gives [a,c,d,e,b],
		/// and moving 4 to 1 gives [a,e,b,c,d]. The container identifiers are used directly as
		/// indexes into m_ExistingSingleUserBlockParameterDatas.
		/// </summary>
		private void ChangePosition(IUserBlockInterfaceDataPropertyContainer source, IUserBlockInterfaceDataPropertyContainer destination)
		{
			#region Preconditions
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			if (destination == null)
			{
				throw new ArgumentNullException("destination");
			}
			
			#endregion
			
			// Equal containers are left as they are and nothing is persisted.
			if (source.Equals(destination) == false)
			{
				int sourceIndex = source.UserBlockInterfaceDataIdentifier;
				int destinationIndex = destination.UserBlockInterfaceDataIdentifier;
				SingleUserBlockParameterData sourceData = m_ExistingSingleUserBlockParameterDatas[sourceIndex];
				if (sourceIndex > destinationIndex)
				{
					for (int configData = sourceIndex; configData > destinationIndex; configData--)
					{
						m_ExistingSingleUserBlockParameterDatas[configData] = m_ExistingSingleUserBlockParameterDatas[configData - 1];
					}
				}
				else
				{
					for (int configData = sourceIndex; configData < destinationIndex; configData++)
					{
						m_ExistingSingleUserBlockParameterDatas[configData] = m_ExistingSingleUserBlockParameterDatas[configData + 1];	
					}
				}
				m_ExistingSingleUserBlockParameterDatas[destinationIndex] = sourceData;

				// Every row is written back under its new index, so the settings keep the grid's
				// order. The rebuild below then reads them again with persisting on.
				int elemenCounter = 0;
				foreach (SingleUserBlockParameterData singleUserBlockParameterData in m_ExistingSingleUserBlockParameterDatas)
				{
					m_InstanceData.SettingsProxy.SetUserBlockInterfaceArgumentData(singleUserBlockParameterData, elemenCounter);
					elemenCounter++;
				}

				UpdateListAndFireGridEvents(true);
			}
		}

		/// <summary>
		/// Fills the single user block parameter data list if necessary.
		/// </summary>
		/// <param name="singleUserBlockParameterDatas">The single user block parameter datas.</param>
		/// <param name="positionNumber">The position number.</param>
		private static void FillSingleUserBlockParameterDataListIfNecessary(List<SingleUserBlockParameterData> singleUserBlockParameterDatas, int positionNumber)
		{
			// For example, Count 0 and positionNumber 2 add three blank entries.
			if (singleUserBlockParameterDatas.Count < positionNumber + 1)
			{
				for (int elementCount = singleUserBlockParameterDatas.Count; elementCount < positionNumber + 1; elementCount++)
				{
					singleUserBlockParameterDatas.Add(new SingleUserBlockParameterData());
				}
			}
		}

		/// <summary>
		/// Creates a multi language string for the given resource id.
		/// </summary>
		/// <param name="resourceId">the resource identifier</param>
		/// <returns>a multi language string</returns> 
		private static MultiLanguageString CreateMLS(String resourceId)
		{
			// The assembly file name, taken from its code base, names the resource assembly for
			// the multi-language string.
			String assemblyName = Path.GetFileNameWithoutExtension(typeof(UserBlockDataCollectionCollection).Assembly.CodeBase);
			return new MultiLanguageString(resourceId, assemblyName, General.ResourceManager.BaseName);
		}

		/// <summary>
		/// method to cleanup all activities when object gets disposed
		/// </summary>
		/// <param name="disposing">true if disposing, false when only finalizing</param>
		protected virtual void Dispose(Boolean disposing)
		{
			// Handlers are removed only on an explicit Dispose. m_Disposed is set in every case,
			// so later calls do nothing.
			if (!m_Disposed)
			{
				if (disposing && m_InstanceData != null && m_InstanceData.SettingsProxy != null)
				{
					m_InstanceData.SettingsProxy.CallUserBlockChanged -= CallUserBlockChangedHandler;
					m_InstanceData.SettingsProxy.UserFBBlockNumberChanged -= UserFBBlockNumberChanged;
				}
			}

			m_Disposed = true;
		}

		/// <summary>
		/// resume events for the given control
		/// </summary>
		public void ResumeEvents()
		{
		}

		/// <summary>
		/// Suspends events for the given control.
		/// </summary>
		public void SuspendEvents()
		{
		}

		/// <summary>
		/// Function to raise the CollectionChanged-Event.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The ets of CollectionEventArgs.</param>
		private void OnCollectionChanged(object sender, CoreObjectCollectionChangedEventArgs e)
		{
		// Nothing is raised when there is no subscriber.
		if (CollectionChangedEvent != null)
			{
				CollectionChangedEvent(sender, e);
			}
		}

		#endregion
	}
}
