/*
 * Picks a transformer for each uploaded object and runs it. Every Transformator builds its own
 * table from RID keys to transformer instances when constructed. AStoES takes the first entry the
 * object matches and passes that transformer the object, the initializer and this Transformator.
 * No match, including a null object, gives CompleteCode -14.
 */
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class Transformator : PlusUploadAbstractTransformator
	{
		#region Fields
		/// <summary>
		/// Maps each RID key to the one transformer instance that serves it. The table is filled
		/// once by InitInstance and only read afterwards.
		/// </summary>
		private Dictionary<uint, ITransformer> m_TransformationObjects;
		#endregion

		#region Constructors
		/// <summary>
		/// Both constructors must call InitInstance, because AStoES reads the table and would fail
		/// on a null field without it.
		/// </summary>
		internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
			: base(clientSession, loadContext)
		{
			InitInstance();
		}// Transformator

		internal Transformator(IPlusLoadContext loadContext)
			: base(loadContext)
		{
			InitInstance();
		}// Transformator
		#endregion

		#region Methods
		/// <summary>
		/// The collection initializer calls Add for each entry, so a duplicate key throws. That
		/// would happen if a RidService result equals another key.
		/// </summary>
		private void InitInstance()
		{
			m_TransformationObjects = new Dictionary<uint, ITransformer>
			{
				{ 2574u, new DB() },
				{ 2578u, new FB() },
				{ 2579u, new FC() },
				{ 2647u, new ProgramCycleOB() },
				{ 2657u, new TimeOfDayOB() },
				{ 2655u, new TimeDelayOB() },
				{ 2640u, new CyclicOB() },
				{ 2645u, new ProcessEventOB() },
				{ 2637u, new ACCcommunicationOB() },
				{ 2652u, new StatusEventOB() },
				{ 2658u, new UpdateEventOB() },
				{ 2646u, new ProfileEventOB() },
				{ 2653u, new SynchronousCycleOB() },
				{ 2654u, new TechnologyEventOB() },
				{ 2643u, new IOredundancyErrorOB() },
				{ 2639u, new CPUredundancyErrorOB() },
				{ 2656u, new TimeErrorOB() },
				{ 2641u, new DiagnosticErrorOB() },
				{ 2649u, new PullPlugEventOB() },
				{ 2644u, new PeripheralAccessErrorOB() },
				{ 2650u, new RackStationFailureOB() },
				{ 2651u, new StartupOB() },
				{ 2648u, new ProgrammingErrorOB() },
				{ 2642u, new IOaccessErrorOB() },
				{ 8440u, new LookAheadOB() },
				{ 2610u, new OB() },
				{ 3932u, new UDT() },
				{ 2099u, new TimeOfDayEvent() },
				{ 2024u, new CyclicEvent() },
				{ 2081u, new SynchronousCycleEvent() },
				{ 2046u, new PeripheralAccessError() },
				{ 8398u, new TransformationEvent() },
				{ 4642u, new IpoEvent() },
				{ 8439u, new LookAheadEvent() },
				{ 3744u, new SWEventDefinition() },
				{ 2595u, new IArea() },
				{ 2621u, new QArea() },
				{ 2602u, new MArea() },
				{ 2627u, new S7Timers() },
				{ 2625u, new S7Counters() },
				{ (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantsGlobal), new ConstantsGlobal() },
				{ (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping), new TypeInstanceMapping() },
				{ (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo), new PlcContentInfo() },
				{ 8040u, new PlcProgramChange() }
			};
		}// InitInstance

		/// <summary>
		/// A null or unmatched object gives CompleteCode -14, not -3, because the lookup returns
		/// null before any transformer sees the input.
		/// </summary>
		public override Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
		{
			Error result = default(Error);
			ITransformer transformer = GetTransformatorObject(splAsObject);
			if (transformer == null)
			{
				result.CompleteCode = -14L;
				return result;
			}
			// Passing this lets the transformer call back into the same Transformator and its
			// table.
			result = transformer.AStoES(splAsObject, esInitializer, this);
			return result;
		}// AStoES

		private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
		{
			if (splAsObject == null)
			{
				return null;
			}
			// The first matching key in the dictionary's enumeration order wins, so an object
			// matching several keys gets whichever of those comes first.
			foreach (uint rid in m_TransformationObjects.Keys)
			{
				// An entry matches either when IsClass accepts the key or when the object's own
				// RID equals it exactly.
				if (splAsObject.IsClass(rid) || splAsObject.RID.RID == rid)
				{
					return m_TransformationObjects[rid];
				}
			}
			return null;
		}// GetTransformatorObject
		#endregion
	}// class Transformator
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
