using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Edit-time capabilities of the controller, such as slot layouts, number ranges and binding
    /// options.
    /// </summary>
    public interface IMDDPlusServiceEdit : IMDDServiceEdit
    {
        //General
        byte[] NativeSlotsGlobal { get; }
        /// <summary>
        /// Raw slot descriptions per scope; the layout is fixed by the device description and is
        /// passed on without change.
        /// </summary>
        byte[] NativeSlotsLocal { get; }
        byte[] NativeSlotsParameter { get; }
        List<int> SDTList { get; }
        int MaxNumberOfUnlinkedDB { get; }
        /// <summary>
        /// Allowed number range for dynamically created DBs; auto-numbering must stay inside it.
        /// </summary>
        MDDMinMax DBnumberDynRange { get; }
        int CyclicInterruptResolution { get; }
        int MaxLperBlock { get; }

        //Uploadability
        bool LightWeightBinding { get; }
        bool BindingWithPassword { get; }
        bool BindingToSDCard { get; }

        //used for greyout of Auto button and Auto Renumber
        List<int> ExcludeRangesForAutoNumberOfDBs { get; }
        List<int> ExcludeRangesForAutoNumberOfFBs { get; }
        List<int> ExcludeRangesForAutoNumberOfFCs { get; }

        //IECPL_LowLatency attributes
        int IecplLowLatencyWorkingMemory { get; }
        int IecplLowLatencyCodeScalingFactor { get; }
        int IecplLowLatencyDataScalingFactor { get; }

        // if different of 0 IECPL-Lowlatency bindings can be loaded with different serial numbers. Contains number of unitTypeID unfixed digits in serial number
        int IecplBindingWithMultipleSerialNumbers { get; }

        // for WF cpus
        int ReplacedPointerMin { get; }
        /// <summary>
        /// Paired with ReplacedPointerMin as the bounds of one range; keep both in step.
        /// </summary>
        int ReplacedPointerMax { get; }

        //multicore partition Dict CPUIndex and MaxRam in KB of the partition.
        PEDictionary<int, int> MultiCoreDictionary { get; }

    }
}
