/*
 * Builds the byte blocks that an interface submodule running as an IDevice on a CP contributes to
 * its system data: a frame resource block for one IOCR direction, an IR data block and a PDIR
 * record set. GetFrameRessource takes the frame data of the interface, either its own or, for low
 * position numbers, the controller's, and picks the frame matching the requested direction. It
 * falls back to a fixed default block when no usable frame data exists. GetIRDataBlock wraps the
 * output of GetPDIRData in an IRData record, and only does so when PDev data is required.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
  [AcfAttribute(Name = "AcfPnIDeviceSdbStrategyCpIDevice",
              BaseVersion = 10,
              MajorVersion = 5,
              MinorVersion = 0,
              Index = 0)]
  internal class AcfPnIDeviceSdbStrategyCpIDevice : AcfPnIDeviceSdbStrategyCPU
  {
    public AcfPnIDeviceSdbStrategyCpIDevice(IAcfInfo acfInfo) : base(acfInfo)
    { }

    /// <summary>
    /// Input maps to FrameSourceI and IOCR reference 1, output to FrameSourceQ and reference 2;
    /// both the matched path and the default path set BlockLength 0x0018.
    /// </summary>
    public override byte[] GetFrameRessource(bool input)
    {
      bool hasDeviceApdu = AttributeUtilities.HasDeviceAPDUController(interfaceSubmodule.ConfigObject);
      
      //If iDevice has communication controller
      if(hasDeviceApdu)
      {
        // offsetVGAInput and offsetVGAOutput are fields shared with the base strategy, so each
        // return below adds the 4 back; a new return path must do the same or later calls see
        // offsets shrunk again. Example: an input offset of 40 becomes 36 here and is restored to
        // 40 on return.
        offsetVGAInput = offsetVGAInput - 4;
        offsetVGAOutput = offsetVGAOutput - 4;
      }

      PnSlcFrameDirection direction = input ? PnSlcFrameDirection.FrameSourceI : PnSlcFrameDirection.FrameSourceQ;

      FrameRessourceStruct structure = new FrameRessourceStruct();

      var parameterObject = ParamObjectRefreshSlcInput.CreateParamObjectRefreshSlcInput(true,
        interfaceSubmodule.HwcnBasicsFacade);
      var virtualController = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
      if (virtualController != null)
      {
        Utility.GetFrameLengthsOfVirtualIDevice(virtualController, parameterObject, false);
      }
      else
      {
        // Without a virtual IDevice the possibly reduced offsets become the net frame lengths, so
        // with an APDU controller the data length is 4 bytes less than the stored offset.
        parameterObject.InputNetFrameLength = offsetVGAInput;
        parameterObject.OutputNetFrameLength = offsetVGAOutput;
      }

      List<IPnFrameData> pnFrameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(interfaceSubmodule);
      if (pnFrameDataList == null)
      {
        // The controller's frame data is used only below position number 33024; at or above it the
        // list stays null and the default block with send clock factor 32 and sequence 0 is
        // returned.
        if (AttributeUtilities.GetPositionNumber(interfaceSubmodule) < 33024)
        {
          // In case of IDevices with controller (VC), use the PF buildin mechanisms to evaluate the frame data objects
          pnFrameDataList = NavigationUtilities.GetPnFrameDataListOfController(interfaceSubmodule);
        }
      }
      if (pnFrameDataList != null)
      {
        // Frames of type 4 are ignored; of the rest exactly two are expected, one per direction.
        // Any other nonzero count throws, and a count of zero falls through to the default block.
        var virtualFrameDataList = pnFrameDataList.Where(frame => frame.FrameType != 4).ToList();
        if (virtualFrameDataList.Count > 0)
        {
          if (virtualFrameDataList.Count != 2)
          {
            throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
          }
          foreach (IPnFrameData frameData in virtualFrameDataList)
          {
            if (frameData.FrameDirection == (byte)direction)
            {
              structure.SetIOCRReference(input ? 1 : 2);
              structure.SetSendClockFactor((int)frameData.SendClockFactor);
              structure.SetReductionRatio(1);
              structure.SetPhase(0x0001);
              structure.SetSequence((int)frameData.Sequence);
              structure.SetFrameSendOffset(0xffffffff);
              structure.SetDataLength(input ? (int)parameterObject.InputNetFrameLength :
                                           (int)parameterObject.OutputNetFrameLength);
              structure.SetFrameResource(0x0001);
              structure.BlockLength = 0x0018;
              break;
            }
          }
          if (hasDeviceApdu)
          {
            offsetVGAInput = offsetVGAInput + 4;
            offsetVGAOutput = offsetVGAOutput + 4;
          }
          return structure.ToByteArray;
        }
      }
      structure.SetIOCRReference(input ? 1 : 2);
      structure.SetSendClockFactor(32);
      structure.SetReductionRatio(1);
      structure.SetPhase(0x0001);
      structure.SetSequence(0);
      structure.SetFrameSendOffset(0xffffffff);
      structure.SetDataLength(input ? (int)parameterObject.InputNetFrameLength : (int)parameterObject.OutputNetFrameLength);
      structure.SetFrameResource(0x0001);
      structure.BlockLength = 0x0018;
      if (hasDeviceApdu)
      {
        offsetVGAInput = offsetVGAInput + 4;
        offsetVGAOutput = offsetVGAOutput + 4;
      }
      return structure.ToByteArray;
    }

    public override ushort GetIrtMode()
    {
      // The RT class from the frame data list is narrowed to ushort.
      return (ushort)SdbUtility.GetRtClassfromFrameDataList(interfaceSubmodule);
    }

    public override byte[] GetIRDataBlock()
    {
      // When PDev is not required the method returns null, so callers must accept a missing IR
      // data block.
      var dsNumber = SdbUtility.IsPdevRequiredForSDB2003(interfaceSubmodule) ? 0x0100 : 0x0101;
      if (dsNumber == 0x0100)
      {
        return GenerateIRDataV100().ToByteArray;
      }
      return null;
    }

    public override byte[] GetPDIRData(int slotNumber, int subSlotNumber)
    {
      var pdirIRData = new PDIRData
      {
        SlotNumber = slotNumber,
        SubSlotNumber = subSlotNumber
      };

      AttributeAccessCode accessCode = new AttributeAccessCode();
      // A missing forwarding-mode attribute reads as 0. A nonzero value, or support for the NWNB
      // startup mode, raises both filter record numbers by one: 0x0102/0x0101 instead of
      // 0x0101/0x0100.
      bool isTargetRequiredToPreforwardPDIRFrames = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(
        PnConstAttr.PnIrtForwardingMode, accessCode, 0u) != 0u;
      if (!isTargetRequiredToPreforwardPDIRFrames)
      {
        isTargetRequiredToPreforwardPDIRFrames = Utility.GetSupportedIrtArStartupModes(interfaceSubmodule).Contains(PnIrtArStartupMode.NWNB_strategies);
      }

      var filterDsNumberGlobalData = isTargetRequiredToPreforwardPDIRFrames ? 0x0102 : 0x0101;
      var pdirGlobalData = SdbUtility.GeneratePDIRGlobalData(interfaceSubmodule, filterDsNumberGlobalData);
      // Records are added in the order global data, frame data, begin-end data.
      pdirIRData.AddRecordData(pdirGlobalData.ToByteArray);
      var filterDsNumberFrameData = isTargetRequiredToPreforwardPDIRFrames ? 0x0101 : 0x0100;
      var pdirFrameData = SdbUtility.GeneratePDIRFrameData(interfaceSubmodule, filterDsNumberFrameData);
      // Only the frame data is checked for null; a null result stops generation with an
      // ArgumentException.
      if (pdirFrameData == null)
      {
        throw new System.ArgumentException("pdirFrameData is null");
      }
      
      pdirIRData.AddRecordData(pdirFrameData.ToByteArray);
      var pdirBeginEndData = SdbUtility.GeneratePDIRBeginEndData(interfaceSubmodule);
      pdirIRData.AddRecordData(pdirBeginEndData.ToByteArray);

      return pdirIRData.ToByteArray;
    }

    private IRData GenerateIRDataV100()
    {
      // The slot and subslot number are taken from the interface submodule, because this
      // data set is generated below the interface submodule for implicit and explicit data.

      var modules = GetModules();

      // The slot comes from the module list, while the subslot is read from the interface's
      // attribute and defaults to 0 when absent.
      int slotNumber = Utility.GetSlotNumber(interfaceSubmodule, modules);

      AttributeAccessCode accesscode = new AttributeAccessCode();
      int subslotNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(
        PnConstAttr.PnSubslotNumber, accesscode.GetNew(), 0);

      var irData = new IRData
      {
        SlotNumber = slotNumber,
        SubSlotNumber = subslotNumber,
        DSNumber = 0x802C
      };

      // The PDIR record set is nested inside the IRData record 0x802C under the same slot and
      // subslot.
      var pdir = GetPDIRData(slotNumber, subslotNumber);
      irData.AddRecordData(pdir);

      return irData;
    }
  }
}
