using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using Siemens.Welrator.Safety.Interface.Util;
using Siemens.Automation.CommonServices.PersistentLogging;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// The parameters of a failsafe runtimegroup, which are necessary for an upload or a download,
   /// are contained in an object of IFailsafeRtgData. The reason for the existence of IFailsafeRtgData
   /// is that our offline failsafe objects do not support upload and download by themselves at the moment.
   /// If the offline object model would support a direct upload and download of runtimegroups by itself, there
   /// would be no need IFailsafeRtgData.
   /// </summary>
   public interface IFailsafeRtgData : IDisposable
   {
      /// <summary>
      /// Cycle and timing values of the runtime group; SetAttributes copies them from the offline
      /// group so an upload or download can use them without the offline object.
      /// </summary>
      uint MaxCycleTime { get; set; }
      uint WarnCycleTime { get; set; }
      uint CycleTime { get; set; }
      uint PhaseShift { get; set; }
      uint Priority { get; set; }

      /// <summary>
      /// Contains the rids of the data blocks connected to the runtime group. The key of the dictionary
      /// is the block type. It ranges over the set {IOT, IOI, SCS}. The blocks "IOT" and "IOI" are the
      /// work and report data blocks of the runtime group. These blocks are not downloaded directly to the PLC.
      /// The SCS block is a "helper block" created solely for the C++ code in the Safety Engine. It is
      /// also not downloaded to the PLC.
      /// </summary>
      IDictionary<FailsafeBlockType, uint> RuntimeGroupFrameDbGuids { get; set; }

      /// <summary>
      /// The name uses a generic implementation via a DOL string. This prevents a wrong cast.
      /// </summary>
      string FobName { get; set; }
      /// <summary>
      /// Names of the main safety block and its instance DB that the runtime group calls.
      /// </summary>
      string MainSafetyName { get; set; }
      string MainSafetyIdbName { get; set; }
      /// <summary>
      /// SystemAckOpInfo only carries meaning when this flag is true; read the flag first.
      /// </summary>
      bool HasSystemAckOpInfo { get; set; }
      ISafetyModeBlockInfo SystemAckOpInfo { get; set; }
      /// <summary>
      /// Rids of the split F-blocks that belong to this runtime group; an empty sequence means
      /// there are none.
      /// </summary>
      IEnumerable<uint> AssociatedSplitFobGuids { get; set; }

      /// <summary>
      /// The Rid of the associated Global Correction Block, a variable used for preparing for
      /// the upload of the RTGs and the memory consuption calculation. If the PLC does not support
      /// the feature of a global correction block, this value has to be 0.
      /// </summary>
      uint RidOfAssociatedGlobalCorrectionBlock { get; set; }

      /// <summary>
      /// The data of the preprocessing block, if one exists. If one does not exist, the strings are empty.
      /// </summary>
      string BlockNameOfPreProcessor { get; set; }
      /// <summary>
      /// Like the preprocessor name, this is an empty string when no postprocessing block exists,
      /// never null by contract.
      /// </summary>
      string BlockNameOfPostProcessor { get; set; }

      /// <summary>
      /// Fills every property above from the offline runtime group, so it must run before the data
      /// is used for an upload or download.
      /// </summary>
      void SetAttributes(IFRuntimegroup offlineRtg);
   }
}
