/*
 * Dispatches each uploaded object to a per-type transformer that fills the target object's
 * initializer. Each constructor builds a table that maps numeric keys to transformer instances.
 * AStoES looks up the transformer for the incoming object and delegates to it, passing this
 * instance as the transformator. When no transformer matches, or the object is null, it returns
 * -14. The table is read-only after construction, and each Transformator owns its own transformer
 * objects and their parent chains.
 */
using System.Collections.Generic;

using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04
{
    internal class Transformator : PlusUploadAbstractTransformator
    {
        /// <summary>
        /// Maps class or RID keys to transformers. It is filled once per instance by InitInstance
        /// and only enumerated afterwards.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects;

        private void InitInstance()
        {
            // The collection initializer calls Add, which throws on a repeated key. Every key must
            // therefore be distinct, including the three computed through RidService when this
            // runs. Each entry's constructor also builds its full parent chain. For example, DB
            // builds Block, DataInterface, SWObject, ASObjectES and ASObjectSimple.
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
                { 3932u, new UDT() },
                { 2099u, new TimeOfDayEvent() },
                { 2024u, new CyclicEvent() },
                { 2081u, new SynchronousCycleEvent() },
                { 2046u, new PeripheralAccessError() },
                { 3744u, new SWEventDefinition() },
                { 2595u, new IArea() },
                { 2621u, new QArea() },
                { 2602u, new MArea() },
                { 2627u, new S7Timers() },
                { 2625u, new S7Counters() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Vs), new ConstantsGlobal() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Ti), new TypeInstanceMapping() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.Pc), new PlcContentInfo() }
            };
        }

        /// <summary>
        /// Both constructors run InitInstance after the base constructor, so the table exists
        /// before AStoES can be called.
        /// </summary>
        internal Transformator(Siemens.Automation.OMSPlus.Managed.ClientSession clientSession, IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        {
            this.InitInstance();
        }

        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            this.InitInstance();
        }

        /// <summary>
        /// Every failure code here comes from the lookup. After that, the chosen transformer's own
        /// result is returned without change.
        /// </summary>
        public override Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
        {
            Error error = new Error();

            ITransformer transformatorObject = GetTransformatorObject(splAsObject);
            if (transformatorObject == null)
            {
                // -14 covers both a null object and an object that matches no key, so callers
                // cannot tell them apart from the code.
                error.CompleteCode = -14;
                return error;
            }

            // Passes this instance as the transformator, so the transformers see its load context.
            error = transformatorObject.AStoES(splAsObject, esInitializer, this);

            return error;
        }

        /// <summary>
        /// Returns the first transformer whose key is either a class of the object, according to
        /// IsClass, or equal to its RID. If the object matches several keys, the dictionary's
        /// enumeration order decides which one wins.
        /// </summary>
        private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
            {
                return null;
            }
            // This is a linear scan over all keys rather than a dictionary lookup, because a match
            // can come from IsClass and not only from an exact RID.
            foreach (uint transformatorObjectKey in m_TransformationObjects.Keys)
            {
                // IsClass is tried first. The RID comparison is only a fallback when the class
                // test fails.
                if (!splAsObject.IsClass(transformatorObjectKey))
                {
                    if (splAsObject.RID.RID != transformatorObjectKey)
                    {
                        continue;
                    }
                }
                return m_TransformationObjects[transformatorObjectKey];
            }
            // Reached only when no key matches. AStoES turns this null into code -14.
            return null;
        }
    }
}
