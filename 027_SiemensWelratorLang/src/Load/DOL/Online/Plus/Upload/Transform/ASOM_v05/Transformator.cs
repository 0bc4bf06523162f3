/*
 * Converts an uploaded object, read through its data mapper, into initialization data by picking
 * one transformer from a lookup table and handing the work to it. Both constructors build the
 * table through InitInstance after the base constructor has run, so every AStoES call on one
 * instance reuses the same transformer objects. AStoES asks GetTransformatorObject for a match and
 * then calls that transformer, passing this instance along.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v05
{
    internal class Transformator : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator.PlusUploadAbstractTransformator
    {
        /// <summary>
        /// Maps a RID value to the transformer for that kind of object. It is filled once per
        /// instance and is only read after that.
        /// </summary>
        private System.Collections.Generic.Dictionary<uint, ITransformer> m_TransformationObjects;

        private void InitInstance()
        {
            // The collection initializer adds the entries one at a time. If two keys evaluate
            // equal, for example a RidService info RID that collides with an EsRID value,
            // construction throws ArgumentException.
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
        /// Builds the base from the client session and the load context, then fills the transformer
        /// table.
        /// </summary>
        internal Transformator(
            Siemens.Automation.OMSPlus.Managed.ClientSession clientSession,
            Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
            : base(clientSession, loadContext)
        { InitInstance(); }

        /// <summary>
        /// Works like the constructor above but without a client session; the table it fills is
        /// identical.
        /// </summary>
        internal Transformator(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.IPlusLoadContext loadContext)
            : base(loadContext)
        { InitInstance(); }

        /// <summary>
        /// Returns ParameterInvalid when no transformer matches, which includes a null splAsObject.
        /// Otherwise it returns the chosen transformer's Error unchanged. esInitializer is not
        /// checked here.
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

            // Passing this lets the transformer reach the load context through the private
            // interface, as the Block conversion does.
            error = transformatorObject.AStoES(splAsObject, esInitializer, this);
            return error;
        }

        /// <summary>
        /// Returns the first entry whose key either names a class the mapper reports through
        /// IsClass or equals the mapper's own RID. Returns null if no key matches.
        /// </summary>
        private ITransformer GetTransformatorObject(Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus.IAsDataMapper splAsObject)
        {
            if (splAsObject == null)
                return null;

            // Keys are visited in the dictionary's enumeration order. If IsClass holds for more
            // than one key, the key met first decides the transformer, so reordering the entries
            // can change the result.
            foreach (uint item in m_TransformationObjects.Keys)
            {
                if (!splAsObject.IsClass(item))
                {
                    // Exact RID equality is tried only after IsClass fails. For example, if
                    // IsClass is false for every key and RID.RID equals the FB key, each other key
                    // is skipped and the FB transformer is returned.
                    if (splAsObject.RID.RID != item)
                        continue;
                }

                return m_TransformationObjects[item];
            }

            return null;
        }
    }
}
