/*
 * Dispatches the upload transformation of ASOM v02 AS objects to per-class transformers. Each
 * instance builds one lookup table that maps RIDs and class identifiers to transformer objects.
 * AStoES finds the first entry the object matches, either through IsClass or by an equal RID, and
 * passes it the object, the initializer and itself as the transformator. Objects with no match,
 * including a null object, end with CLASS_NOT_SUPPORTED_ERROR, and the table must be filled by the
 * constructor before any AStoES call.
 */
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Managed = Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v02
{
    /// <summary>
    /// Analog to the class ASOM_v01.Transformator the class represents the ASOM_v02 implementation
    /// </summary>
    class Transformator : PlusUploadAbstractTransformator
    {
        /// <summary>
        /// Lookup table from a RID or class identifier to its transformer. It is null until
        /// InitInstance runs, and each transformer in it is reused for every matching object this
        /// instance handles.
        /// </summary>
        private Dictionary<uint, ITransformer> m_TransformationObjects = null;

        /// <summary>
        /// Initialize the instance of Tranformator class, which contains
        /// all available ITransformer subclasses
        /// </summary>
        void InitInstance()
        {
            // The collection initializer calls Add, so two keys with the same value would throw
            // ArgumentException while the Transformator is being constructed. This would happen,
            // for example, if a GetEsInfoRid result equalled one of the RID_DEM entries.
            m_TransformationObjects = new Dictionary<uint, ITransformer>()
            {
                {(uint)RID_DEM.DB, new ASOM_v02.DB()},
                {(uint)RID_DEM.FB, new ASOM_v02.FB()},
                {(uint)RID_DEM.FC, new ASOM_v02.FC()},
                {(uint)RID_DEM.PROGRAM_CYCLE_OB, new ASOM_v02.ProgramCycleOB()},
                {(uint)RID_DEM.TOD_OB, new ASOM_v02.TimeOfDayOB()},
                {(uint)RID_DEM.TD_OB, new ASOM_v02.TimeDelayOB()},
                {(uint)RID_DEM.CYCL_OB, new ASOM_v02.CyclicOB()},
                {(uint)RID_DEM.PROC_EVENT_OB, new ASOM_v02.ProcessEventOB()},
                {(uint)RID_DEM.ACC_OB, new ASOM_v02.ACCcommunicationOB()},
                {(uint)RID_DEM.STATUS_OB, new ASOM_v02.StatusEventOB()},
                {(uint)RID_DEM.UPDT_OB, new ASOM_v02.UpdateEventOB()},
                {(uint)RID_DEM.PROFILE_OB, new ASOM_v02.ProfileEventOB()},
                {(uint)RID_DEM.REDCY_OB, new ASOM_v02.SynchronousCycleOB()},
                {(uint)RID_DEM.TECH_EVENT_OB, new ASOM_v02.TechnologyEventOB()},
                {(uint)RID_DEM.REDIO_OB, new ASOM_v02.IOredundancyErrorOB()},
                {(uint)RID_DEM.REDCPU_OB, new ASOM_v02.CPUredundancyErrorOB()},
                {(uint)RID_DEM.TIMEERROR_OB, new ASOM_v02.TimeErrorOB()},
                {(uint)RID_DEM.DIAG_OB, new ASOM_v02.DiagnosticErrorOB()},
                {(uint)RID_DEM.PULLPLUG_OB, new ASOM_v02.PullPlugEventOB()},
                {(uint)RID_DEM.PRAC_OB, new ASOM_v02.PeripheralAccessErrorOB()},
                {(uint)RID_DEM.RACK_OB, new ASOM_v02.RackStationFailureOB()},
                {(uint)RID_DEM.STARTUP_OB, new ASOM_v02.StartupOB()},
                {(uint)RID_DEM.ESDEF_PROG_OB, new ASOM_v02.ProgrammingErrorOB()},
                {(uint)RID_DEM.IOAC_OB, new ASOM_v02.IOaccessErrorOB()},
                {(uint)RID_DEM.DIAG_OBJECT, new ASOM_v02.OB()},
                {(uint)RID_DEM.UDT, new ASOM_v02.UDT()},
                {(uint)RID_DEM.TODEV_ST, new ASOM_v02.TimeOfDayEvent()},
                {(uint)RID_DEM.CYCLIC_INTR, new ASOM_v02.CyclicEvent()},
                {(uint)RID_DEM.SYNC_CYC, new ASOM_v02.SynchronousCycleEvent()},
                {(uint)RID_DEM.PRAC_ST, new ASOM_v02.PeripheralAccessError()},
                {(uint)RID_DEM.ES_DEF, new ASOM_v02.SWEventDefinition()},
                {(uint)RID_DEM.QPB, new ASOM_v02.IArea()},
                {(uint)RID_DEM.QPN, new ASOM_v02.QArea()},
                {(uint)RID_DEM.MPB, new ASOM_v02.MArea()},
                {(uint)RID_DEM.QT, new ASOM_v02.S7Timers()},
                {(uint)RID_DEM.QC, new ASOM_v02.S7Counters()},
                {(uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ProgUnitGlobalConstants), new ASOM_v02.ConstantsGlobal()},
                {(uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ProgUnitInstanceMapping), new ASOM_v02.TypeInstanceMapping()},
                {(uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ProgUnitPlcContent), new ASOM_v02.PlcContentInfo()}
            };
        }

        /// <summary>
        /// Both constructors call InitInstance after the base constructor; a constructor that
        /// skipped it would leave the table null, and lookup would then throw on Keys.
        /// </summary>
        internal Transformator(ClientSession clientSession, IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        {
            InitInstance();
        }
        internal Transformator(IPlusLoadContext loadContext)
            : base(loadContext)
        {
            InitInstance();
        }

        /// <summary>
        ///  Transforms a SPLASObject to the corresponding ProgramUnit.
        /// </summary>
        /// <param name="splAsObject">SPLASObject to transform.</param>
        /// <param name="esInitializer">IInitializationData object where the transformation result is stored in.</param> 
        /// <returns>OMS error struct of the transformation result</returns>
        public override Managed.Error AStoES(IAsDataMapper splAsObject, IInitializationData esInitializer)
        {
            Managed.Error omsError = new Managed.Error();

            ITransformer currentTransformator = GetTransformatorObject(splAsObject);
            // No matching entry, including the case of a null AS object, yields
            // CLASS_NOT_SUPPORTED_ERROR rather than NULL_POINTER.
            if (currentTransformator == null)
            {
                omsError.CompleteCode = RuntimeEC.CLASS_NOT_SUPPORTED_ERROR;
                return omsError;
            }

            // The transformer receives this instance as its transformator, so the transformator
            // null checks in the shown transformers never fire on this path; their error is passed
            // back unchanged.
            omsError = currentTransformator.AStoES(splAsObject, esInitializer, this);

            return omsError;
        }

        /// <summary>
        /// Determines the transformator object - e.g. the object which knows the right way how to
        /// transform the corresponding ASObject into the ProgramUnit object.
        /// </summary>
        /// <param name="splAsObject">ASOOneObject.</param>
        /// <returns>The determined transformator object.</returns>
        private ITransformer GetTransformatorObject(IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
                return null;

            // Keys are tried one by one, IsClass first and then exact RID equality, and the first
            // hit wins. Dictionary enumeration order is not a guaranteed contract, so if an object
            // passed IsClass for two keys, the transformer chosen could depend on that order. For
            // example, an object whose RID equals RID_DEM.UDT and that matches no earlier key gets
            // the UDT transformer, while an object matching no key yields null.
            foreach (uint idx in m_TransformationObjects.Keys)
            {
                if (splAsObject.IsClass(idx))
                    return m_TransformationObjects[idx];

                else if (splAsObject.RID.RID == idx)
                    return m_TransformationObjects[idx];
            }

            return null;
        }
    }
}
