/*
 * Turns an uploaded object, read through its data mapper, into initialization data by choosing one
 * transformer from a per-instance table keyed by RID, which includes an entry for
 * TransformationEvent. InitInstance runs from both constructors after the base has been built, so
 * the table exists before any AStoES call and its transformer objects are shared by all calls on
 * that instance. AStoES looks up a transformer through GetTransformatorObject and calls it with
 * this instance as the third argument.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v06
{
    internal class Transformator : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.PlusUploadAbstractTransformator
    {
        /// <summary>
        /// Maps a RID value to its transformer. It is written only in InitInstance and only read
        /// afterwards.
        /// </summary>
        private System.Collections.Generic.Dictionary<uint, ITransformer> m_TransformationObjects;

        private void InitInstance()
        {
            // Entries are added through Dictionary.Add, so a duplicate key, such as a RidService
            // info RID equal to an EsRID value, throws ArgumentException while the Transformator
            // is being constructed.
            m_TransformationObjects = new System.Collections.Generic.Dictionary<uint, ITransformer>() {
                { (uint)EsRID.DB, new DB() },
                { (uint)EsRID.FB, new FB() },
                { (uint)EsRID.FC, new FC() },
                { (uint)EsRID.ProgramCycleOB, new ProgramCycleOB() },
                { (uint)EsRID.TimeOfDayOB, new TimeOfDayOB() },
                { (uint)EsRID.TimeDelayOB, new TimeDelayOB() },
                { (uint)EsRID.CyclicOB, new CyclicOB() },
                { (uint)EsRID.ProcessEventOB, new ProcessEventOB() },
                { (uint)EsRID.AccCommunicationOB, new ACCcommunicationOB() },
                { (uint)EsRID.StatusEventOB, new StatusEventOB() },
                { (uint)EsRID.UpdateEventOB, new UpdateEventOB() },
                { (uint)EsRID.ProfileEventOB, new ProfileEventOB() },
                { (uint)EsRID.SynchronousCycleEventOB, new SynchronousCycleOB() },
                { (uint)EsRID.TechnologyEventOB, new TechnologyEventOB() },
                { (uint)EsRID.IoRedundancyErrorOB, new IOredundancyErrorOB() },
                { (uint)EsRID.CpuRedundancyErrorOB, new CPUredundancyErrorOB() },
                { (uint)EsRID.TimeErrorOB, new TimeErrorOB() },
                { (uint)EsRID.DiagnosticErrorOB, new DiagnosticErrorOB() },
                { (uint)EsRID.PullPlugEventOB, new PullPlugEventOB() },
                { (uint)EsRID.PeripheralAccessErrorOB, new PeripheralAccessErrorOB() },
                { (uint)EsRID.RackStationFailureOB, new RackStationFailureOB() },
                { (uint)EsRID.StartupOB, new StartupOB() },
                { (uint)EsRID.ProgrammingErrorOB, new ProgrammingErrorOB() },
                { (uint)EsRID.IoAccessErrorOB, new IOaccessErrorOB() },
                { (uint)EsRID.OB, new OB() },
                { (uint)EsRID.UDT, new UDT() },
                { (uint)EsRID.TimeOfDayEvent, new TimeOfDayEvent() },
                { (uint)EsRID.CyclicEvent, new CyclicEvent() },
                { (uint)EsRID.SynchronousCycleEvent, new SynchronousCycleEvent() },
                { (uint)EsRID.PeripheralAccessError, new PeripheralAccessError() },
                { (uint)EsRID.TransformationEvent, new TransformationEvent() },
                { (uint)EsRID.SWEventDefinition, new SWEventDefinition() },
                { (uint)EsRID.IArea, new IArea() },
                { (uint)EsRID.QArea, new QArea() },
                { (uint)EsRID.MArea, new MArea() },
                { (uint)EsRID.S7Timers, new S7Timers() },
                { (uint)EsRID.S7Counters, new S7Counters() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.ConstantGlobal), new ConstantsGlobal() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.TypeInstanceMapping), new TypeInstanceMapping() },
                { (uint)RidService.GetEsInfoRid(Siemens.Welrator.PlcLanguages.Online.RidService.EsSourceInfoShape.PlcContentInfo), new PlcContentInfo() },
                { (uint)EsRID.PlcProgramChange, new PlcProgramChange() },
            };
        }

        /// <summary>
        /// Passes the client session and the load context to the base, then fills the transformer
        /// table.
        /// </summary>
        internal Transformator(
            Siemens.Automation.OMSPlus.Managed.ClientSession clientSession,
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        { InitInstance(); }

        /// <summary>
        /// Works like the constructor above but without a client session; the table is filled the
        /// same way.
        /// </summary>
        internal Transformator(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
            : base(loadContext)
        { InitInstance(); }

        /// <summary>
        /// A null splAsObject, or one that matches no key, yields ParameterInvalid. Otherwise the
        /// chosen transformer's Error is passed back unchanged. esInitializer goes through to the
        /// transformer without a check here.
        /// </summary>
        public override Siemens.Automation.OMSPlus.Managed.Error AStoES(
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject,
            Siemens.Welrator.PlcLanguages.BlockLogic.Online.IInitializationData esInitializer)
        {
            Siemens.Automation.OMSPlus.Managed.Error error = default(Siemens.Automation.OMSPlus.Managed.Error);

            ITransformer transformatorObject = GetTransformatorObject(splAsObject);

            if (transformatorObject == null)
            {
                error.CompleteCode = (int)Siemens.Automation.OMSPlus.Managed.ErrorCode.ParameterInvalid;
                return error;
            }

            // The transformer receives this instance and uses it to reach the load context and
            // other private transformator members.
            error = transformatorObject.AStoES(splAsObject, esInitializer, this);
            return error;
        }

        /// <summary>
        /// Returns the transformer of the first key that either names a class the mapper reports
        /// through IsClass or equals the mapper's RID. Returns null when no key matches.
        /// </summary>
        private ITransformer GetTransformatorObject(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
                return null;

            // The dictionary's enumeration order decides between several matching keys: the first
            // match wins, so moving entries in the initializer can change which transformer
            // handles an object.
            foreach (uint item in m_TransformationObjects.Keys)
            {
                if (!splAsObject.IsClass(item))
                {
                    // The RID comparison is reached only when IsClass is false for this key. For
                    // example, a mapper whose RID.RID equals the UDT key and for which IsClass is
                    // false everywhere skips every other key and gets the UDT transformer.
                    if (splAsObject.RID.RID != item)
                        continue;
                }

                return m_TransformationObjects[item];
            }

            return null;
        }
    }
}
