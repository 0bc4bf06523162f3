namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.LoadableCreation.Transformers;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v09;
    using ILookAheadEventWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07.ILookAheadEventWriter;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Utilities;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// The transformator definition for the IPO event.
    /// </summary>
    internal class IpoEvent : Transformer<SWEventDefinition>
    {
        /// <summary>
        /// Chains this transformer to the event definition of this namespace, so the attributes
        /// shared by events are written before the IPO-specific ones.
        /// </summary>
        public IpoEvent()
        {
            Parent = new SWEventDefinition();
        }

        /// <summary>
        /// Writes one IPO event: the base transform runs first, then the CAM core number is set.
        /// Returns the first failure it meets, so the core number is never written after a base
        /// failure.
        /// </summary>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // Throws if the writer is not an IIpoEventWriter; the null checks above run first, so
            // a null writer gets a null-argument error rather than a type error.
            var writer = Guard.ThrowIfArgumentIsNotOfType<IIpoEventWriter>(simpleWriter, "simpleWriter");

            // Transform model attribute set.
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            // A failed base transform is returned unchanged so the caller sees the original cause
            // and no further attributes are written.
            if (result.Failed)
            {
                return result;
            }

            var attributeSet = esObject.GetAttributeSet(typeof(IIpoEventData)) as IIpoEventData;
            // An object without IPO event data is reported as a plain failure, not an exception,
            // after the base attributes may already have been written.
            if (attributeSet == null)
            {
                return DataAccessResult.Failure();
            }

            // The result of this single setter is the result of the whole transform.
            return writer.SetCamCpuNumber(attributeSet.CamExecutedOnCore);
        }
    }

    /// <summary>
    /// Default implementation of a ILoadableTransformatorConfiguration.
    /// </summary>
    internal class LoadableTransformatorConfiguration : ILoadableTransformatorConfiguration
    {
        public IEnumerable<ILoadableTransformer<ILoadableContentDescription>> CreateDescriptionTransformers()
        {
            // Description transformers, returned in list order; a caller that walks the list in
            // order runs the header first and type information last.
            return new List<ILoadableTransformer<ILoadableContentDescription>>
            {
                new HeaderLoadableTransformer(),
                new PlcContentInfoLoadableTransformer(new PlcContentInfo()),
                new TypeInstanceMappingLoadableTransformer(new TypeInstanceMapping()),
                new PlcProgramChangeLoadableTransformer(new PlcProgramChange()),
                new TypeInfoLoadableTransformer()
            };
        }

        /// <summary>
        /// Creates the transformers for the PLCLanguage object loadables.
        /// </summary>
        /// <returns>A collection of transformers for PLCLanguage object loadables.</returns>
        public IEnumerable<ILoadableTransformer<IIECPLObject>> CreateIecplObjectTransformers()
        {
            // Block transformers, each given a new object of the matching type from this
            // namespace, so every call builds fresh, unshared instances.
            return new List<ILoadableTransformer<IIECPLObject>>
            {
                new ProgramCycleObLoadableTransformer(new ProgramCycleOB()),
                new ProgramCycleLoadableTransformer(new ProgramCycle()),
                new FcLoadableTransformer(new FC()),
                new FbLoadableTransformer(new FB()),
                new DbLoadableTransformer(new DB()),
            };
        }
    }

    /// <summary>
    /// Inherits the look-ahead event transform and overrides it to add the core number; the parent
    /// chain is set again so it points at this namespace's types.
    /// </summary>
    internal class LookAheadEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.LookAheadEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LookAheadEvent"/> class.
        /// </summary>
        public LookAheadEvent()
        {
            // Replaces the parent set by the base constructor with the event definition from this
            // namespace.
            this.Parent = new SWEventDefinition();
        }

        /// <summary>
        /// Same sequence as the IPO event: base transform, then the core number from the look-ahead
        /// data. Any failure stops the sequence and is returned as is.
        /// </summary>
        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            Guard.ThrowIfArgumentIsNull(esObject, "esObject");
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            // Type check on the writer happens before any attribute is written, so a wrong writer
            // type leaves nothing half written.
            var writer = Guard.ThrowIfArgumentIsNotOfType<ILookAheadEventWriter>(simpleWriter, "simpleWriter");

            // Transform model attribute set.
            var result = base.TransformEStoAS(esObject, simpleWriter, transformator);
            if (result.Failed)
            {
                return result;
            }

            var attributeSet = esObject.GetAttributeSet(typeof(ILookAheadEventData)) as ILookAheadEventData;
            if (attributeSet == null)
            {
                // Missing look-ahead data yields a failure result; base attributes written just
                // before are not rolled back here.
                return DataAccessResult.Failure();
            }

            // The executing core number is the last value written and its result is returned
            // directly.
            return writer.SetCpuNumber(attributeSet.ExecutedOnCore);
        }
    }

    /// <summary>
    /// Uses the inherited transform unchanged; only the parent is moved to the OB of this
    /// namespace.
    /// </summary>
    internal class LookAheadOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.LookAheadOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LookAheadOB"/> class.
        /// </summary>
        public LookAheadOB()
        {
            Parent = new OB();
        }
    }

    internal class MArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.MArea
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MArea"/> class.
        /// </summary>
        public MArea()
        {
            // The area name passed here has to match the one the base class expects for M memory;
            // the other areas below follow the same pattern with their own names.
            this.Parent = new ControllerArea("MArea");
        }
    }

    internal class OB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.OB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OB"/> class.
        /// </summary>
        public OB()
        {
            // Every OB in this namespace chains through this class, so a change to its parent
            // affects all the OB transformers below.
            this.Parent = new FunctionalObjectWithDB();
        }
    }

    internal class PeripheralAccessError : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.PeripheralAccessError
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheralAccessError"/> class.
        /// </summary>
        public PeripheralAccessError()
        {
            this.Parent = new SWEventDefinition();
        }
    }

    internal class PeripheralAccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.PeripheralAccessErrorOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PeripheralAccessErrorOB"/> class.
        /// </summary>
        public PeripheralAccessErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class PlcContentInfo : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.PlcContentInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcContentInfo"/> class.
        /// </summary>
        public PlcContentInfo()
        {
            // The content info goes through SWObject, which chains to ASObjectES.
            this.Parent = new SWObject();
        }
    }

    internal class PlcProgramChange : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.PlcProgramChange
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PlcProgramChange"/> class.
        /// </summary>
        public PlcProgramChange()
        {
            // Program change chains straight to the simple object and skips the SWObject level
            // used by content info.
            this.Parent = new ASObjectSimple();
        }
    }

    internal class ProcessEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.ProcessEventOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessEventOB"/> class.
        /// </summary>
        public ProcessEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProfileEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.ProfileEventOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileEventOB"/> class.
        /// </summary>
        public ProfileEventOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgramCycle : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.ProgramCycle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramCycle"/> class.
        /// </summary>
        public ProgramCycle()
        {
            this.Parent = new SWEventDefinition();
        }
    }

    internal class ProgramCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.ProgramCycleOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgramCycleOB"/> class.
        /// </summary>
        public ProgramCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class ProgrammingErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.ProgrammingErrorOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgrammingErrorOB"/> class.
        /// </summary>
        public ProgrammingErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class PullPlugEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.PullPlugEventOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PullPlugEventOB"/> class.
        /// </summary>
        public PullPlugEventOB()
        {
            Parent = new OB();
        }
    }

    internal class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.QArea
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QArea"/> class.
        /// </summary>
        public QArea()
        {
            this.Parent = new ControllerArea("QArea");
        }
    }

    internal class RackStationFailureOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.RackStationFailureOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RackStationFailureOB"/> class.
        /// </summary>
        public RackStationFailureOB()
        {
            Parent = new OB();
        }
    }

    internal class S7Counters : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.S7Counters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="S7Counters"/> class.
        /// </summary>
        public S7Counters()
        {
            this.Parent = new ControllerArea("S7Counters");
        }
    }

    internal class S7Timers : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.S7Timers
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="S7Timers"/> class.
        /// </summary>
        public S7Timers()
        {
            this.Parent = new ControllerArea("S7Timers");
        }
    }

    internal class StartupOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.StartupOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartupOB"/> class.
        /// </summary>
        public StartupOB()
        {
            Parent = new OB();
        }
    }

    internal class StatusEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.StatusEventOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusEventOB"/> class.
        /// </summary>
        public StatusEventOB()
        {
            Parent = new OB();
        }
    }

    internal class SWEventDefinition : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.SWEventDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SWEventDefinition"/> class.
        /// </summary>
        public SWEventDefinition()
        {
            // Every software event in this namespace ends its parent chain in the event
            // definition.
            this.Parent = new EventDefinition();
        }
    }

    internal class SWObject : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.SWObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SWObject"/> class.
        /// </summary>
        public SWObject()
        {
            // SWObject chains to ASObjectES, the last step shown in this part of the parent chain.
            this.Parent = new ASObjectES();
        }
    }

    internal class SynchronousCycleEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.SynchronousCycleEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronousCycleEvent"/> class.
        /// </summary>
        public SynchronousCycleEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }

    internal class SynchronousCycleOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.SynchronousCycleOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SynchronousCycleOB"/> class.
        /// </summary>
        public SynchronousCycleOB()
        {
            Parent = new OB();
        }
    }

    internal class TechnologyEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TechnologyEventOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TechnologyEventOB"/> class.
        /// </summary>
        public TechnologyEventOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeDelayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TimeDelayOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeDelayOB"/> class.
        /// </summary>
        public TimeDelayOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TimeErrorOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeErrorOB"/> class.
        /// </summary>
        public TimeErrorOB()
        {
            Parent = new OB();
        }
    }

    internal class TimeOfDayEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TimeOfDayEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeOfDayEvent"/> class.
        /// </summary>
        public TimeOfDayEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }

    internal class TimeOfDayOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TimeOfDayOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeOfDayOB"/> class.
        /// </summary>
        public TimeOfDayOB()
        {
            Parent = new OB();
        }
    }

    internal class TransformationEvent : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TransformationEvent
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationEvent"/> class.
        /// </summary>
        public TransformationEvent()
        {
            this.Parent = new SWEventDefinition();
        }
    }

    internal class TransformationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.TransformationOB
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransformationOB"/> class.
        /// </summary>
        public TransformationOB()
        {
            Parent = new OB();
        }
    }
}
