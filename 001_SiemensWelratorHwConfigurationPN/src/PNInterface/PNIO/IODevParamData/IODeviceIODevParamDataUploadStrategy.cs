using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.IODevParamData
{

  /// <summary>
  /// Routes uploaded parameter records, keyed by record index, to the device upload strategy so the
  /// configured model matches what the device reports.
  /// </summary>
  internal class IODeviceIODevParamDataUploadStrategy
  {
    private readonly ICoreObject m_InterfaceSubmodule;
    private readonly ICoreObject m_IODeviceConnector;
    private IPnDeviceSdbUploadStrategy m_PnDeviceUploadStrategy;

    /// <summary>
    /// Gets an assigned interface submodule.
    /// </summary>
    protected IConfigBase InterfaceSubmodule
    {
      get { return m_InterfaceSubmodule.GetConfigObject(); }
    }

    /// <summary>
    /// Resolved lazily on first use and cached; stays null when the interface submodule has no such
    /// strategy, and every upload step then returns early.
    /// </summary>
    protected virtual IPnDeviceSdbUploadStrategy UploadStrategy
    {
      get
      {
        if (m_PnDeviceUploadStrategy == null)
        {
          m_PnDeviceUploadStrategy = InterfaceSubmodule.AcfManager.GetSingleAcfByInterface(typeof (IPnDeviceSdbUploadStrategy)) as IPnDeviceSdbUploadStrategy;
        }
        return m_PnDeviceUploadStrategy;
      }
    }

    /// <summary>
    /// Null when the upload strategy does not also implement the scope extension.
    /// </summary>
    private IPnDeviceUploadStrategyScopeExtension ScopedUploadStrategy
    {
      get { return UploadStrategy as IPnDeviceUploadStrategyScopeExtension; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="interfaceSubmodule"> The interface submodule related to the IODevice </param>
    /// <param name="ioDeviceConnector">The IODevice that should get the IODevParamData</param>
    internal IODeviceIODevParamDataUploadStrategy(ICoreObject interfaceSubmodule, ICoreObject ioDeviceConnector)
    {
      m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException("interfaceSubmodule");
      m_IODeviceConnector = ioDeviceConnector ?? throw new ArgumentNullException("ioDeviceConnector");
    }

    /// <summary>
    /// Interprets in the IODeviceIODevParamData  a dictionary of data records with the associated contents for the 
    /// current submodule and restores it
    /// </summary>
    /// <param name="dataRecords">The list of pointer to configurable IODeviceIODevParamData values
    /// It is built as key/values, key is the index of data records and value the content of the index</param>
    internal void UploadIODevParamConfig(Dictionary<uint, byte[]> dataRecords)
    {
      // A null dictionary or a missing strategy turns the whole upload into a no-op rather than an
      // error.
      if (dataRecords == null || UploadStrategy == null)
      {
        return;
      }

      byte[] newArCommValues = null;

      // Records are handled in dictionary order, and indexes not listed below are ignored.
      foreach (KeyValuePair<uint, byte[]> dataRecord in dataRecords)
      {
        switch (dataRecord.Key)
        {
          case 0x3060:
            UploadPNIODProperties(dataRecord.Value);
            break;

          case 0x3100:
            UploadArCommunicationData(dataRecord.Value);
            break;

          case 0x3102:
            UploadIOCRData(dataRecord.Value);
            break;

          case 0x3101:
            UploadExpectedSubmoduleData(dataRecord.Value);
            break;

          case 0x310C:
            UploadExpectedARAlgorithmInfoData(dataRecord.Value);
            break;
        }
      }

      // Runs after the loop, so the forced redundancy level is set only after every record,
      // including the 0x3100 one, has been interpreted.
      if (dataRecords.TryGetValue(0x3100u, out newArCommValues))
      {
        IMethodData setArCommDataMethodData = InterfaceSubmodule.AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
        setArCommDataMethodData.Name = "SetForcedRedundancyLevel";
        setArCommDataMethodData.Arguments["ArCommunicationData"] = newArCommValues;
        InterfaceSubmodule.AcfManager.ConfigObject.BaseActions.CallMethod(setArCommDataMethodData);
      }
    }

    /// <summary>
    /// Updates the PN-IO-D attributes of the given node.
    /// </summary>
    /// <param name="value">Data belonging to the PNIOD data record.</param>
    private void UploadPNIODProperties(byte[] value)
    {
      // Records shorter than 8 bytes are skipped silently. An exactly 8-byte record yields an
      // empty data block that is still passed on.
      if (value == null || value.Length < 8)
      {
        return; // The first 8 bytes are IOCRReference, APIId and SlotNbr. So the minimum length is 8.
      }

      // Example: a 20-byte record gives a 12-byte block made of bytes 8 through 19.
      byte[] dataRecord = new byte[value.Length - 8]; //Copy only the Dataset parameter of the record

      Array.Copy(value, 8, dataRecord, 0, dataRecord.Length);

      IMethodData setPnIodPropertiesMethodData = InterfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
      setPnIodPropertiesMethodData.Name = "SetPNIODProperties";
      setPnIodPropertiesMethodData.Arguments["DataRecordBlock"] = dataRecord;
      InterfaceSubmodule.BaseActions.CallMethod(setPnIodPropertiesMethodData);
    }

    /// <summary>
    /// Update the ar communication data
    /// </summary>
    /// <param name="value">Data belonging to the ArCom data record.</param>
    private void UploadArCommunicationData(byte[] value)
    {
      if (value == null || UploadStrategy == null)
      {
        return;
      }

      // Rebuilds a fixed 64-byte communication block whose first 16-bit field holds its own
      // length, 64. Bytes that are not copied stay zero.
      byte[] newArCommValues = new byte[64];
      Transformator.Write16(newArCommValues, 0, 64);
      // Source bytes 8 to 27 go to target bytes 4 to 23, and source bytes 28 to 31 go to 36 to 39.
      // The input must therefore be at least 32 bytes, or Array.Copy throws.
      Array.Copy(value, 8, newArCommValues, 4, 20);
      Array.Copy(value, 28, newArCommValues, 36, 4);

      UploadStrategy.InterpretCommunicationData(newArCommValues);
    }

       /// <summary>
    /// Update the IOCR information
    /// </summary>
    /// <param name="value">Data belongs to the IOCRBlock data record.</param>
    private void UploadIOCRData(byte[] value)
    {
      if (value == null || value.Length < 10 || UploadStrategy == null)
      {
        return;
      }

      // Drops the first 2 bytes. For example, a 30-byte record becomes 28 bytes, taken from source
      // bytes 2 through 29.
      byte[] transmitData = new byte[value.Length - 2];
      Array.Copy(value, 2, transmitData, 0, transmitData.Length);

      // IOCRReference is not in the S7-project 
      for (int i = 0; i < 6; i++)
      {
        transmitData[i] = 0;
      }

      // Passes the device connector so the IOCR data is applied in that device's scope.
      ScopedUploadStrategy?.InterpretIOCRData(m_IODeviceConnector, transmitData);
    }

    /// <summary>
    /// Tries to update the device model
    /// </summary>
    /// <param name="value">The value of the ExpectedSubmoduleReqBlock block from the dataset.</param>
    private void UploadExpectedSubmoduleData(byte[] value)
    {
      if (value == null || value.Length < 8 || UploadStrategy == null)
      {
        return;
      }

      // The buffer is 2 bytes shorter than the record, but only length minus 4 bytes are copied,
      // so the last 2 bytes stay zero. Example: a 20-byte record gives an 18-byte buffer with
      // bytes 2 through 17 copied in.
      byte[] transmitData = new byte[value.Length - 2];
      Array.Copy(value, 2, transmitData, 0, transmitData.Length - 2);

      UploadStrategy.InterpretConfigurationData(transmitData);
    }

    /// <summary>
    /// Tries to update the device model
    /// </summary>
    /// <param name="value">The value of the ARAlgorithmInfo block from the dataset.</param>
    private void UploadExpectedARAlgorithmInfoData(byte[] value)
    {
      if (value == null || value.Length < 8 || UploadStrategy == null)
      {
        return;
      }

      // Same layout as the expected submodule block: 2 bytes are skipped at the start, and the
      // final 2 buffer bytes stay zero.
      byte[] transmitData = new byte[value.Length - 2];
      Array.Copy(value, 2, transmitData, 0, transmitData.Length - 2);

      UploadStrategy.InterpretConfigurationData(transmitData);
    }
  }
}
