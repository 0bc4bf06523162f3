/*
 * Produces fingerprint data for a block from a chosen set of its property values. The constructor
 * decides once which property adapter names apply, based on multicore support, the block subtype
 * and, for servo blocks, the first linked handled event. ProvideData then looks up each name in
 * the core object's property container. It converts each value to an invariant-culture string
 * through the adapter's type converter and writes it as UTF-8 followed by a tab. The list order
 * therefore fixes the byte order of the data. Properties with no adapter, value, string converter
 * or converted text are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLInternal.BlockInvoke;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame.Toolbox.Features;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using static Siemens.Welrator.PlcLanguages.StringDefs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Event
{
    internal class FingerprintDataSource : IFingerprintDataSource
    {
        /// <summary>
        /// Subtype prefixes: a subtype starting with either prefix is reduced to that bare prefix
        /// before the comparisons below.
        /// </summary>
        private const string c_MC_ServoSubType = "OB.SMC.Servo";
        private const string c_MC_InterpolatorSubType = "OB.SMC.Ipo";
        private readonly ICoreObject m_CoreObject;
        private readonly IFingerprintComputationContext m_ComputationContext;

        /// <summary>
        /// Starts as an empty list, which the constructor replaces with the computed list.
        /// </summary>
        private readonly List<string> m_PropertyAdapterNames = new List<string>();

        public FingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            if (rawCoreObject == null) throw new ArgumentNullException(nameof(rawCoreObject));
            if (computationContext == null) throw new ArgumentNullException(nameof(computationContext));

            m_CoreObject = rawCoreObject;
            m_ComputationContext = computationContext;

            // Computed once at construction, so this instance keeps the same property set even if
            // the block's subtype or links change later.
            m_PropertyAdapterNames = GetPropertiesNamesList();
        }

        private List<string> GetPropertiesNamesList()
        {
            // Priority is always first, so the list is never empty.
            var propertyNames = new List<string>
                {
                    "PlcLanguages.BlockLogic.Block.Priority"
                };

            // The task group name is fingerprinted only when the multicore check accepts the
            // block's IECPL object.
            var multiCore = new Lang.Blocks.DOLInternal.MultiCore();
            if (multiCore.IsSupported(IecplUtilities.GetIECPLObject(m_CoreObject)))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.Block.TaskGroupName");
            }

            var blockSubType = m_CoreObject.GetCoreAttributes().Subtype;
            // Example: any subtype beginning with "OB.SMC.Ipo" becomes exactly "OB.SMC.Ipo", so
            // every variant matches the equality checks below.
            if (blockSubType.StartsWith(c_MC_InterpolatorSubType))
            {
                blockSubType = c_MC_InterpolatorSubType;
            }
            else if (blockSubType.StartsWith(c_MC_ServoSubType))
            {
                blockSubType = c_MC_ServoSubType;
            }

            // All six subtypes matched here add the same four buffering and time-error names.
            // These come before any subtype-specific names, which fixes their position in the
            // data.
            if (blockSubType == c_MC_ServoSubType
                || blockSubType == c_MC_InterpolatorSubType
                || OBSubtypes.EqualsCyclicInterrupt(blockSubType)
                || OBSubtypes.EqualsSynchronousCycle(blockSubType)
                || OBSubtypes.EqualsTimeErrorInterrupt(blockSubType)
                || OBSubtypes.EqualsTimeOfDay(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.Block.MaxBufferedEvents");
                propertyNames.Add("PlcLanguages.BlockLogic.Block.ReportEvents");
                propertyNames.Add("PlcLanguages.BlockLogic.Block.TimeError");
                propertyNames.Add("PlcLanguages.BlockLogic.Block.Threshold");
            }

            // This chain is exclusive: at most one branch adds subtype-specific names, and
            // unmatched subtypes add none.
            if (OBSubtypes.EqualsCyclicInterrupt(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.CyclicTime");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.PhaseShift");
            }
            else if (OBSubtypes.EqualsTimeOfDay(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.TimeOfDayExecution");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.TimeOfDayStartDate");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.TimeOfDayTimeOfDay");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.TimeOfDayLocalSystem");
            }
            else if (OBSubtypes.EqualsSynchronousCycle(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.IsochronAutomaticMinimum");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.IsochronDelayTime");
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.ApplicationCycleTime");
            }
            else if (blockSubType == c_MC_ServoSubType)
            {
                propertyNames.Add("PlcLanguages.BlockLogic.PlusCodeBlock.ApplicationCycleTime");

                // The sync-bus properties are added only when the link query returns a non-empty
                // result whose first object is a synchronous-cycle servo event. A null or empty
                // result adds nothing.
                var eventRelations = m_CoreObject.TryGetLinkedObjects(ControllerEventHandlerData.HandledEvent.Id,
                    GetLinkedObjectsFlags.LoadFromCoreLayer);
                if ((eventRelations != null) &&
                    (eventRelations.Count > 0) &&
                    (eventRelations[0].GetObjectType().Id == SynchronousCycleServoEventData.TypeId))
                {
                    propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.DistributedIO");
                    propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleFactor");
                    propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.SyncBusCycleTime");
                }
            }
            else if (OBSubtypes.EqualsTransformation(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.Block.TransformationDBNumber");
            }
            else if (OBSubtypes.EqualsLookAhead(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.LahMaxCycleLoad");
                propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.LahCore");
            }
            else if (OBSubtypes.EqualsIpo(blockSubType))
            {
                propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.CamCore");
                propertyNames.Add("PlcLanguages.BlockLogic.Block.SMC.MotionTasks");
            }

            return propertyNames;
        }

        protected ICoreObject CoreObject => m_CoreObject;

        protected IFingerprintComputationContext ComputationContext => m_ComputationContext;

        public FingerprintDataProviderResult ProvideData(
            IFingerprintDataSink dataSink)
		{
            if (dataSink == null) throw new ArgumentNullException(nameof(dataSink));

            // The list always holds the priority name, so the loop always uses the container. The
            // core object must therefore provide an IPropertyContainer service.
            var propertyContainer =
                    m_CoreObject.GetCoreService(typeof (IPropertyContainer)) as IPropertyContainer;

            foreach (string propertyAdapterName in m_PropertyAdapterNames)
            {
                // A missing adapter or a null value leaves no bytes and no marker, so an absent
                // property and an unset property fingerprint the same way.
                IPropertyAdapter adapter = propertyContainer.TryGetAdapter(propertyAdapterName);
                object propValue = adapter?.PropertyValue;
                if (propValue != null)
                {
                    TypeConverter tc = adapter.TypeConverter;
                    if (tc != null && tc.CanConvertTo(typeof(string)))
                    {
                        string result = null;
                        // The invariant culture makes the text independent of the current culture,
                        // so equal values give equal bytes.
                        object converted = tc.ConvertTo(null, CultureInfo.InvariantCulture, propValue, typeof(string));
                        result = (string)converted;
                        if (result != null)
                        {
                            // The tab separates values. Example: values converting to "1" and "G"
                            // give the UTF-8 bytes of "1\tG\t".
                            dataSink.AddData(Encoding.UTF8.GetBytes(result + "\t"));
                        }
                    }
                }   
            }

            // The result is Ok even when no property produced any data.
            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
    	}
	}
}
