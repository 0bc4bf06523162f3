/*
 * Routes the upload of an ASOM object to a class-specific transformer. A table built at
 * construction maps numeric class keys to one transformer instance each. AStoES picks the first
 * entry whose key the object confirms through IsClass and hands it the object, the initialization
 * target and this Transformator. Objects that match no key, and null objects, yield
 * UNSUPPORTED_FEATURE.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
    using Siemens.Automation.OMSPlus.Managed;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using System;
    using System.Collections.Generic;
    using System.Linq;

	internal class Transformator : PlusUploadAbstractTransformator
	{
        /// <summary>
        /// Maps each class key to its transformer. The instances are shared across every AStoES
        /// call on this Transformator, so any state a transformer keeps persists between calls.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects;

        /// <summary>
        /// Initialize from constructor
        /// </summary>
        private void InitInstance()
        {
            // The collection initializer adds entries with Add, so a repeated key would throw
            // ArgumentException during construction. There are 35 entries, and a single lookup can
            // call IsClass once for each.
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
                { 2610u, new OB() },
                { 2099u, new TimeOfDayEvent() },
                { 2024u, new CyclicEvent() },
                { 2081u, new SynchronousCycleEvent() },
                { 2046u, new PeripheralAccessError() },
                { 3744u, new SWEventDefinition() },
                { 2595u, new IArea() },
                { 2621u, new QArea() },
                { 2602u, new MArea() },
                { 2627u, new S7Timers() },
                { 2625u, new S7Counters() }
            };

        }

        /// <summary>
        /// Constructor with client session
        /// </summary>
        /// <param name="clientSession">clientSession</param>
        /// <param name="loadContext">loadContext</param>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext) : base(clientSession, loadContext)
        {
            // Both constructors must build the table, because AStoES and GetTransformatorObject
            // read it without a null check.
            InitInstance();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="loadContext">loadContext</param>
		internal Transformator(IPlusLoadContext loadContext) : base(loadContext)
		{
            // Same table setup as the session constructor; each Transformator gets its own
            // transformer instances.
            InitInstance();
        }

        /// <summary>
        /// Transform an ASOM into an Object for abstract saving
        /// </summary>
        /// <param name="splAsObject">ASOM</param>
        /// <param name="esInitializer">abstract saving object</param>
        public override Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
		{
			Error executionError = new Error();

			ITransformer transformatorObject = GetTransformatorObject(splAsObject);
			if (transformatorObject == null)
			{
				// A null splAsObject also ends up here, since GetTransformatorObject returns null
				// for it.
				executionError.CompleteCode = (long)ErrorCode.UNSUPPORTED_FEATURE;
				return executionError;
			}

			// This Transformator is passed as the third argument, and the transformer's Error is
			// returned unchanged.
			executionError = transformatorObject.AStoES(splAsObject, esInitializer, this);
			return executionError;
		}

        /// <summary>
        /// Get the object transformator
        /// </summary>
        /// <param name="splAsObject">ASOM</param>
        /// <returns>transformator or null</returns>
		ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
		{
			if (splAsObject == null)
				return null;

			// Keys are tested in the dictionary's enumeration order and the first IsClass match
			// wins. If an object answers true for several keys, that order decides which
			// transformer runs.
			foreach (uint key in m_TransformationObjects.Keys)
			{
				if (splAsObject.IsClass(key) == true)
				{
					return m_TransformationObjects[key];
				}
			}

			return null;
		}
	}
}
