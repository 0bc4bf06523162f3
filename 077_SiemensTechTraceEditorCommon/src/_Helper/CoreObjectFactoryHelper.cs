/*
 * Creates trace domain objects (configurations, jobs, records, combined records, measurements,
 * snapshots and their Ltt counterparts) under a parent core object. Each public Initialized method
 * hands a type-specific creator delegate to CreateCoreObjectInitialized. That method first
 * reserves a unique Name through the name service DLC, writes it back into the initializer and
 * only then calls the creator. Most creators then attach the model package container and update
 * product versions through SetPackageContainer. Record creation also moves the sample blob out of
 * the record's initializer and creates a child sample object. The CoreObjectHelper singleton
 * supplies working contexts and folder checks.
 */
namespace Siemens.TechTrace.Editor.Common._Helper
{
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.Basics.Extensions.Collections.Generic;
	using Siemens.Automation.CommonServices.ReleaseManagement;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Automation.ObjectFrame.NameService;
	using Siemens.TechTrace.Editor.Model;
	using System;
	using System.Collections.Generic;

	internal class CoreObjectFactoryHelper : ICoreObjectFactoryHelper
	{
		#region Private Constants/Fields

		/// <summary>
		/// Package looked up by SetPackageContainer; the version string is parsed into a
		/// PackageVersion before the container is fetched.
		/// </summary>
		private const string s_PackageName = "Siemens.TechTrace.Editor.Model";
		private const string s_PackageVersion = "1.0.0.0.0";

		/// <summary>
		/// Key of the Name value inside the ICoreAttributes initializer entry, and also the
		/// attribute looked up in the meta model for the name service.
		/// </summary>
		private const string s_CoreAttributeName = nameof(ICoreAttributes.Name);

		/// <summary>
		/// Created on first access through Instance and reused afterwards.
		/// </summary>
		private static ICoreObjectFactoryHelper s_Instance;

		private readonly ICoreObjectHelper m_CoreObjectHelper;

		#endregion

		#region Public Constructors/Destructors

		public static ICoreObjectFactoryHelper Instance => s_Instance ?? (s_Instance = new CoreObjectFactoryHelper());

		#endregion

		#region Private Constructors/Destructors

		private CoreObjectFactoryHelper()
		{
			// Shared helper used to reach the working context's DlcManager and to test whether a
			// parent is a folder.
			m_CoreObjectHelper = CoreObjectHelper.Instance;
		}
		#endregion

		#region CoreObjectHelper

		/// <summary>
		/// The initializer must hold an ICoreAttributes entry with a Name value. That inner
		/// dictionary is changed in place when the name service supplies a replacement name, so the
		/// caller's initializer carries the unique name afterwards.
		/// </summary>
		public ICoreObject CreateConfigurationCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateConfigurationCoreObject);
		}

		public ICoreObject CreateJobCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateJobCoreObject);
		}

		public ICoreObject CreateRecordCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateRecordCoreObject);
		}

		public ICoreObject CreateMeasurementCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateMeasurementCoreObject);
		}

		public ICoreObject CreateCombinedRecordCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateCombinedRecordCoreObject);
		}

		/// <summary>
		/// Uses the public snapshot creator, which sets no ChildRelationId, so the relation to the
		/// parent is left to TraceSnapshotData.CreateInstance.
		/// </summary>
		public ICoreObject CreateSnapshotCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateSnapshotCoreObject);
		}

		/// <summary>
		/// The Ltt wrappers follow the same reservation path; their creators always make persistent
		/// objects.
		/// </summary>
		public ICoreObject CreateLttConfigurationCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateLttConfigurationCoreObject);
		}

		public ICoreObject CreateLttJobCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope,
			ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateLttJobCoreObject);
		}

		public ICoreObject CreateLttRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateLttRecordCoreObject);
		}

		public ICoreObject CreateLttCombinedRecordCoreObjectInitialized(TypeId objectTypeId, ICoreObject nameServiceScope, ICoreObject parentCoreObject, IDictionary<string, IDictionary<string, object>> coreObjectInitializer)
		{
			return CreateCoreObjectInitialized(
				objectTypeId,
				nameServiceScope,
				parentCoreObject,
				coreObjectInitializer,
				CreateLttCombinedRecordCoreObject);
		}

		/// <summary>
		/// Creates count measurements in one call under the parent's AggregatedElements relation,
		/// all from the same initializer. No name is reserved through the name service here;
		/// uniqueness relies only on MakeUnique, and transience follows the parent.
		/// </summary>
		public ICoreObjectCollection CreateMeasurementCoreObjects(
			ICoreObject parentCoreObject,
			int count,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = parentCoreObject.IsTransient,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			return TraceMeasurementData.CreateInstances(parentCoreObject.Context, parentCoreObject, count, createParams);
		}

		/// <summary>
		/// Also serves as the creator delegate for CreateSnapshotCoreObjectInitialized; transience
		/// follows the parent.
		/// </summary>
		public ICoreObject CreateSnapshotCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					Transient = parentCoreObject.IsTransient,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			return TraceSnapshotData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
		}
		/// <summary>
		/// Reserves a unique Name for the requested type within nameServiceScope, then delegates
		/// the actual creation. If the ICoreAttributes entry or its Name key is missing, the
		/// dictionary indexer throws before any name is reserved. A Name value that is not a string
		/// reaches the name service as null.
		/// </summary>
		private ICoreObject CreateCoreObjectInitialized(
			TypeId objectTypeId,
			ICoreObject nameServiceScope,
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> coreObjectInitializer,
			Func<ICoreObject, IDictionary<string, IDictionary<string, object>>, ICoreObject> createTraceCoreObject)
		{
			// Requires a parent whose working context can be resolved; DlcManager is read without
			// a null check.
			var dlcManager = m_CoreObjectHelper.GetWorkingContext(parentCoreObject).DlcManager;
			var nameService = BusinessLogicHelper.LoadDlc<INameService>(dlcManager, DlcServiceId.NameService, false);

			// Holds the reservation that the finally block inspects; it stays default if
			// GetUniqueValue throws.
			NameServiceResult nameServiceResult = default;

			var context = parentCoreObject.Context;
			var metaInfo = context.Meta;

			var objectTypeInfo = metaInfo.GetObjectType(objectTypeId);
			var attributeInfo =
				metaInfo
					.GetAttributeSet(typeof(ICoreAttributes).FullName)
					.Attributes[s_CoreAttributeName];

			try
			{
				// Only this inner dictionary is written back to, so the creator sees the unique
				// name through the same initializer.
				var coreAttributeDictionary = coreObjectInitializer[typeof(ICoreAttributes).FullName];

				nameServiceResult =
					nameService.GetUniqueValue(
						context,
						nameServiceScope,
						objectTypeInfo,
						attributeInfo,
						coreAttributeDictionary[s_CoreAttributeName] as string,
						null,
						null);

				// The initializer is only changed when the service substituted a different unique
				// value for the requested name; otherwise the requested name is used unchanged.
				if (nameServiceResult.Return == NameServiceReturn.ReplacedByUniqueVersion)
				{
					coreAttributeDictionary[s_CoreAttributeName] = nameServiceResult.Value as string;
				}

				var createdTraceCoreObject = createTraceCoreObject(parentCoreObject, coreObjectInitializer);
				if (createdTraceCoreObject != null)
				{
					// Clearing the result marks the reserved name as consumed by the new object;
					// without this, the finally block would release a name that is now in use.
					nameServiceResult = default;
				}

				return createdTraceCoreObject;
			}
			finally
			{
				// Reached with a replacement still recorded only when the creator returned null or
				// threw, so the reserved name is released for reuse. The name service DLC is
				// unloaded on every path.
				if (nameServiceResult.Return == NameServiceReturn.ReplacedByUniqueVersion)
				{
					nameService.ReleaseValue(context, nameServiceScope, objectTypeInfo, attributeInfo, nameServiceResult.Value, null, null);
				}
				dlcManager.Unload(nameService);
			}
		}

		/// <summary>
		/// Always persistent regardless of the parent's transience, and it gets the package
		/// container.
		/// </summary>
		private ICoreObject CreateConfigurationCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceConfigurationData = TraceConfigurationData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceConfigurationData != null)
			{
				SetPackageContainer(traceConfigurationData);
			}

			return traceConfigurationData;
		}

		/// <summary>
		/// Creates a record and a child sample object that holds the record's blob data. The blob
		/// is routed to the sample as the Data attribute, and the record itself is initialized with
		/// an empty CoreBlob or none.
		/// </summary>
		private ICoreObject CreateRecordCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			// Attribute of the sample's ICoreBlob set that receives the blob.
			const string SpecialAttributeName = nameof(ICoreBlob.Data);

			var objectInitializerPE = new PEDictionary<string, IDictionary<string, object>>(objectInitializer);

			IDictionary<string, object> sampleAttributeValues = null;
			// Case 1: an explicit ITraceSampleData entry becomes the sample's attributes and is
			// removed, so the record is not initialized with sample attributes.
			if (objectInitializerPE.TryGetValue(typeof(ITraceSampleData).FullName, out sampleAttributeValues))
			{
				objectInitializerPE.Remove(typeof(ITraceSampleData).FullName);
			}
			else
			{
				// Case 2: a RecordBlob in the record attributes is moved into the sample's Data,
				// and the record's RecordBlob is replaced by an empty CoreBlob.
				if (objectInitializerPE.TryGetValue(typeof(ITraceRecordData).FullName, out var objectInitializerValues)
					&& objectInitializerValues.ContainsKey(nameof(ITraceRecordData.RecordBlob)))
				{
					var sampleBlobValues = objectInitializerValues[nameof(ITraceRecordData.RecordBlob)];
					sampleAttributeValues =
						new PEDictionary<string, object>
						{
							{ SpecialAttributeName, sampleBlobValues }
						};
					objectInitializerValues[nameof(ITraceRecordData.RecordBlob)] = new CoreBlob();
				}
				else
				{
					// Case 3: without either entry, the sample starts with an empty blob.
					sampleAttributeValues = new PEDictionary<string, object> { { SpecialAttributeName, new CoreBlob() } };
				}
			}

			var createParams =
				new CreateParams
				{
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializerPE
				};

			// A folder parent is passed at creation; any other parent, such as a combined record,
			// gets null and is linked afterwards by SetAggregationLink. No ChildRelationId is set
			// here.
			var recordCoreObject = TraceRecordData.CreateInstance(parentCoreObject.Context, m_CoreObjectHelper.IsFolder(parentCoreObject) ? parentCoreObject : null, createParams);

			var sampleObjectInitializer =
				new PEDictionary<string, IDictionary<string, object>>
				{
					{ typeof(ITraceSampleData).FullName, sampleAttributeValues }
				};
			// The sample is created only when a record exists to act as its parent.
			if (recordCoreObject != null)
			{
				CreateSampleCoreObject(recordCoreObject, sampleObjectInitializer);
			}

			if (recordCoreObject != null)
			{
				// The package container is added after the sample exists.
				SetPackageContainer(recordCoreObject);

				// True when null was passed at creation because the parent is not a folder.
				if (recordCoreObject.GetParent() == null)
				{
					SetAggregationLink(recordCoreObject, parentCoreObject);
				}
			}

			return recordCoreObject;
		}

		/// <summary>
		/// Links a record to its aggregating object through TraceRecordDataAggregation for a
		/// combined record, otherwise through the folder's AggregatedElements.
		/// </summary>
		private void SetAggregationLink(ICoreObject recordObject, ICoreObject aggregatingObject)
		{
			var relationId = aggregatingObject.IsTypeOf(typeof(TraceCombinedRecordData))
				? TraceCombinedRecordData.TraceRecordDataAggregation
				: FolderData.AggregatedElements;
			aggregatingObject.AddLink(relationId, recordObject);
		}

		/// <summary>
		/// Transience follows the parent; no package container is attached, unlike the Ltt job.
		/// </summary>
		private ICoreObject CreateJobCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = parentCoreObject.IsTransient,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			return TraceJobData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
		}

		/// <summary>
		/// Same settings as the job creator; no package container is attached.
		/// </summary>
		private ICoreObject CreateMeasurementCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = parentCoreObject.IsTransient,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			return TraceMeasurementData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
		}

		/// <summary>
		/// Always persistent, with the package container attached.
		/// </summary>
		private ICoreObject CreateCombinedRecordCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceCombinedRecordData = TraceCombinedRecordData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceCombinedRecordData != null)
			{
				SetPackageContainer(traceCombinedRecordData);
			}

			return traceCombinedRecordData;
		}

		/// <summary>
		/// Links the sample to the record through TraceRecordSampleData with MakeUnique off and the
		/// record's transience. CreateRecordCoreObject ignores the returned object.
		/// </summary>
		private ICoreObject CreateSampleCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = TraceRecordData.TraceRecordSampleData,
					Transient = parentCoreObject.IsTransient,
					MakeUnique = false,
					Initializer = objectInitializer
				};

			return TraceSampleData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
		}

		/// <summary>
		/// Always persistent, with the package container attached.
		/// </summary>
		private ICoreObject CreateLttConfigurationCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceLttConfigurationData = LttConfigurationData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceLttConfigurationData != null)
			{
				SetPackageContainer(traceLttConfigurationData);
			}

			return traceLttConfigurationData;
		}

		/// <summary>
		/// Unlike CreateJobCoreObject, this is always persistent and gets the package container.
		/// </summary>
		private ICoreObject CreateLttJobCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceLttJobData = LttJobData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceLttJobData != null)
			{
				SetPackageContainer(traceLttJobData);
			}

			return traceLttJobData;
		}

		/// <summary>
		/// The relation is chosen before creation, so an Ltt combined record parent aggregates
		/// through LttRecordDataAggregation and any other parent through AggregatedElements. No
		/// sample object is created.
		/// </summary>
		private ICoreObject CreateLttRecordCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var relationId = parentCoreObject.IsTypeOf(typeof(LttCombinedRecordData))
				? LttCombinedRecordData.LttRecordDataAggregation
				: FolderData.AggregatedElements;

			var createParams =
				new CreateParams
				{
					ChildRelationId = relationId,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceLttRecordData = LttRecordData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceLttRecordData != null)
			{
				SetPackageContainer(traceLttRecordData);
			}

			return traceLttRecordData;
		}

		/// <summary>
		/// Always persistent, with the package container attached.
		/// </summary>
		private ICoreObject CreateLttCombinedRecordCoreObject(
			ICoreObject parentCoreObject,
			IDictionary<string, IDictionary<string, object>> objectInitializer)
		{
			var createParams =
				new CreateParams
				{
					ChildRelationId = FolderData.AggregatedElements,
					Transient = false,
					MakeUnique = true,
					Initializer = objectInitializer
				};

			var traceLttCombinedRecordData = LttCombinedRecordData.CreateInstance(parentCoreObject.Context, parentCoreObject, createParams);
			if (traceLttCombinedRecordData != null)
			{
				SetPackageContainer(traceLttCombinedRecordData);
			}

			return traceLttCombinedRecordData;
		}

		/// <summary>
		/// Attaches the model package container and updates product versions for this one object.
		/// It returns without changes when the object is not an IServiceProvider, the package
		/// container does not exist, the versioned lookup gives null or the object offers no
		/// IPackageContainerSupport.
		/// </summary>
		private void SetPackageContainer(ICoreObject coreObject)
		{
			// Checked before any DLC is loaded, so this early return needs no unload.
			if (!(coreObject is IServiceProvider serviceProvider))
			{
				return;
			}

			var dlcManager = m_CoreObjectHelper.GetWorkingContext(coreObject).DlcManager;

			var packageContainerService = BusinessLogicHelper.LoadDlc<IPackageContainerService>(dlcManager, DlcServiceId.PackageContainerService, true);
			var releaseManagementService = BusinessLogicHelper.LoadDlc<IReleaseManagementService>(dlcManager, DlcServiceId.ReleaseManagementService, true);

			// Both DLCs are unloaded in the finally block, including after the early returns
			// inside the try.
			try
			{
				if (!packageContainerService.PackageContainerExists(s_PackageName))
				{
					return;
				}

				var packageVersion = new PackageVersion(s_PackageVersion);
				var packageContainer = packageContainerService.GetPackageContainer(s_PackageName, packageVersion);
				if (packageContainer == null)
				{
					return;
				}

				var packageContainerSupport = BusinessLogicHelper.GetService<IPackageContainerSupport>(serviceProvider);
				if (packageContainerSupport == null)
				{
					return;
				}

				packageContainerSupport.Add(packageContainer);
				// Runs only after the container was added.
				releaseManagementService.UpdateProductVersions(new[] { coreObject });
			}
			finally
			{
				dlcManager.Unload(packageContainerService);
				dlcManager.Unload(releaseManagementService);
			}
		}

		#endregion
	}
}
