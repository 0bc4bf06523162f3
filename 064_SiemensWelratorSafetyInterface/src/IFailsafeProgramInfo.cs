using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;


namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// Program-wide safety settings and signatures, read from the project or uploaded from the PLC.
   /// </summary>
   public interface IFailsafeProgramInfo
   {
      /// <summary>
      /// Each Min/Max pair bounds the number range for F-blocks of that type; keep Min no larger
      /// than Max.
      /// </summary>
      int NumberRangeMinDB { get; set; }
      int NumberRangeMaxDB { get; set; }
      int NumberRangeMinFB { get; set; }
      int NumberRangeMaxFB { get; set; }
      int NumberRangeMinFC { get; set; }
      int NumberRangeMaxFC { get; set; }
      string SafetySystemVersion { get; set; }
      int LocaldataLength { get; set; }
      bool SafetyModeCanBeDisabled { get; set; }
      /// <summary>
      /// Raw password bytes; the contents are opaque here.
      /// </summary>
      byte[] FailsafeProgramPassword { get; set; }
      BlockNumberAssignment BlockNumberAssignmentMode { get; set; }
      /// <summary>
      /// These lists are filled by the owner and emptied by ClearLists; they have no setter, so
      /// they are changed in place.
      /// </summary>
      IList<IIoChannelDriverInfo> FChannelDriverInfos { get; }
      IList<ISafetyModeBlockInfo> SystemAckOpInfos { get; }
      IList<IOnlineFailsafeVersion> OnlineFailsafeVersions { get; }
      IList<int> MaxRtgCycleTimes { get; }
      /// <summary>
      /// The HWCC values and the signatures are compared to decide consistency, so they must stay
      /// in step with the uploaded control block.
      /// </summary>
      uint HWCCversion { get; set; }
      uint FCCconfigSwPart { get; set; }
      uint HWCCexpected { get; set; }
      uint HWCCactual { get; set; }
      bool ConsistentUploadEnabled { get; set; }
      bool VariableCommunicationEnabled { get; set; }
      uint FunctionVersionsIdentifier { get; set; }
      /// <summary>
      /// Time of the last offline compile, used to compare with the online state.
      /// </summary>
      DateTime LastOfflineCompileTime { get; set; }
      uint OverallSystemSignature { get; set; }
      uint FunctionalHardwareSignatureActual { get; set; }
      uint SafetyHardwareSignatureActual { get; set; }
      bool IsFChangeLogActive { get; set; }
      /// <summary>
      /// Rid link lists that decide which coded elements are never or always copied.
      /// </summary>
      IList<IRidLinkElement> FromCodedToCorrectionElementsNeverCopy { get; }
      IList<IRidLinkElement> FromCodedToPlainAlwaysCopy { get;}

      /// <summary>
      /// It's the name of the IDB attached to the FDRIVER.
      /// If the switch is on, the name of this DB will not have the prefix "IFC"
      /// </summary>
      bool CreationOfDriverIdbWithoutPrefixEnabled { get; set; }

      /// <summary>
      /// F-communication configuration entries, changed in place.
      /// </summary>
      List<IFCommunicationInfo> FCommunications { get; }

      /// <summary>
      /// SafetyModeDeactivationTimeOut is the configurable time for F-disable with timeout.
      /// The default is 24 hours i.e. between 24 hours up to 5 seconds.
      /// </summary>
      uint SafetyModeDeactivationTimeOut { get; set; }     

      /// <summary>
      /// Empties every list property so the object can be filled again.
      /// </summary>
      void ClearLists();
   }
}
