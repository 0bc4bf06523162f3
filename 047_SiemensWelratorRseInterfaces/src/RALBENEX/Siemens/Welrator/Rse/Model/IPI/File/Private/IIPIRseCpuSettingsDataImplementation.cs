namespace RALBENEX.Siemens.Welrator.Rse.Model.IPI.File.Private
{
  using System;
  using System.CodeDom.Compiler;
  using global::Siemens.Automation.ObjectFrame;
  using global::Siemens.Automation.ObjectFrame.Meta;
  using global::Siemens.Automation.ObjectFrame.Private;
  using global::Siemens.Welrator.Rse.Model.IPI.File.Private;

  [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  internal sealed class IIPIRseCpuSettingsDataImplementation : FixedAttributeSet, IIPIRseCpuSettingsData, IAttributeSet
  {
    internal IIPIRseCpuSettingsDataImplementation(ICoreObject myCoreObject) : base(myCoreObject, (AttributeSetId)4337666)
    {
    }
    public int AlarmBufferSizeCalculated
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(0);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(0, (object)value, true, true, true);
      }
    }
    public bool AutoGenerateAndDownload
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(1);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(1, (object)value, true, true, true);
      }
    }
    public bool CallUserBlock
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(2);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(2, (object)value, true, true, true);
      }
    }
    public bool ChangeAlarmBufferSize
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(3);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(3, (object)value, true, true, true);
      }
    }
    public bool ChangeAlarmsPerCycle
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(4);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(4, (object)value, true, true, true);
      }
    }
    public bool CpuInStopByChannelError
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(5);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(5, (object)value, true, true, true);
      }
    }
    public bool CpuInStopByComponentError
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(6);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(6, (object)value, true, true, true);
      }
    }
    public bool CpuInStopByRackError
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(7);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(7, (object)value, true, true, true);
      }
    }
    public bool CpuInStopBySubComponentError
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(8);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(8, (object)value, true, true, true);
      }
    }
    public string DBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(9);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(9, (object)value, true, true, true);
      }
    }
    public int DBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(10);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(10, (object)value, true, true, true);
      }
    }
    public string DiagnosticStatusDBName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(11);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(11, (object)value, true, true, true);
      }
    }
    public int DiagnosticStatusDBNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(12);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(12, (object)value, true, true, true);
      }
    }
    public bool EnableRse
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(13);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(13, (object)value, true, true, true);
      }
    }
    public bool EvalDeviceDeactivated
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(14);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(14, (object)value, true, true, true);
      }
    }
    public bool ExportAfterGeneration
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(15);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(15, (object)value, true, true, true);
      }
    }
    public string ExportDirectory
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(16);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(16, (object)value, true, true, true);
      }
    }
    public string FBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(17);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(17, (object)value, true, true, true);
      }
    }
    public int FBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(18);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(18, (object)value, true, true, true);
      }
    }
    public string FCBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(19);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(19, (object)value, true, true, true);
      }
    }
    public int FCBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(20);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(20, (object)value, true, true, true);
      }
    }
    public bool GenerateByHWCompile
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(21);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(21, (object)value, true, true, true);
      }
    }
    public string GlobalDBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(22);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(22, (object)value, true, true, true);
      }
    }
    public int GlobalDBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(23);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(23, (object)value, true, true, true);
      }
    }
    public string HMIExportDirectory
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(24);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(24, (object)value, true, true, true);
      }
    }
    public int HashOfLastGraphDescription
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(25);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(25, (object)value, true, true, true);
      }
    }
    public CoreArrayCoreBlob LastGraphDescriptionBlob
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayCoreBlob)(object)this.ProtectedGetAttribute(26);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(26, (object)value, true, true, true);
      }
    }
    public string LastGraphDescriptionString
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(27);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(27, (object)value, true, true, true);
      }
    }
    public int MessageBufferSize
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(28);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(28, (object)value, true, true, true);
      }
    }
    public int MessagesPerCycle_1
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(29);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(29, (object)value, true, true, true);
      }
    }
    public int MessagesPerCycle_2
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(30);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(30, (object)value, true, true, true);
      }
    }
    public int MessagesPerCycle_3
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(31);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(31, (object)value, true, true, true);
      }
    }
    public System.DateTime ModifiedTime
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(32);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(32, (object)value, true, true, true);
      }
    }
    public CoreArrayInt32 OBNumbersToDeleteRSECall
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayInt32)(object)this.ProtectedGetAttribute(33);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(33, (object)value, true, true, true);
      }
    }
    public CoreArrayInt32 OBNumbersToInsertRSECall
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayInt32)(object)this.ProtectedGetAttribute(34);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(34, (object)value, true, true, true);
      }
    }
    public CoreArrayInt32 OBsToCreate
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayInt32)(object)this.ProtectedGetAttribute(35);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(35, (object)value, true, true, true);
      }
    }
    public string PBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(36);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(36, (object)value, true, true, true);
      }
    }
    public int PBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(37);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(37, (object)value, true, true, true);
      }
    }
    public string PNBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(38);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(38, (object)value, true, true, true);
      }
    }
    public int PNBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(39);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(39, (object)value, true, true, true);
      }
    }
    public bool ProfiNetIODB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(40);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(40, (object)value, true, true, true);
      }
    }
    public bool ProfibusDPDB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(41);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(41, (object)value, true, true, true);
      }
    }
    public System.DateTime RTDataConsistencyTimeStamp
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(42);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(42, (object)value, true, true, true);
      }
    }
    public string RseVersionAtLastGeneration
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(43);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(43, (object)value, true, true, true);
      }
    }
    public bool SendAlarmForDeviceDeactivated
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(44);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(44, (object)value, true, true, true);
      }
    }
    public bool SendHMIMessages
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(45);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(45, (object)value, true, true, true);
      }
    }
    public bool SettingsChanged
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(46);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(46, (object)value, true, true, true);
      }
    }
    public int SettingsHash
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(47);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(47, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastDB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(48);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(48, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastFB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(49);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(49, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastFC
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(50);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(50, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastGeneration
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(51);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(51, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastProfiNetIODB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(52);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(52, (object)value, true, true, true);
      }
    }
    public System.DateTime TimeStampOfLastProfibusDPDB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeDateTime(53);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(53, (object)value, true, true, true);
      }
    }
    public CoreArrayDateTime TimeStampsOfLastGlobalDBs
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayDateTime)(object)this.ProtectedGetAttribute(54);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(54, (object)value, true, true, true);
      }
    }
    public bool UseDiagnosticStatusDB
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeBool(55);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(55, (object)value, true, true, true);
      }
    }
    public CoreArrayCoreXmlBlob UserBlockInterfaceArguments
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return (CoreArrayCoreXmlBlob)(object)this.ProtectedGetAttribute(56);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(56, (object)value, true, true, true);
      }
    }
    public string UserDBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(57);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(57, (object)value, true, true, true);
      }
    }
    public int UserDBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(58);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(58, (object)value, true, true, true);
      }
    }
    public string UserFBBlockName
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeString(59);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(59, (object)value, true, true, true);
      }
    }
    public int UserFBBlockNumber
    {
      get
      {
        using (this.StateEnterForRead())
        {
          return this.ProtectedGetAttributeInt32(60);
        }
      }
      set
      {
        this.ProtectedSetAttributeWithStateHandling(60, (object)value, true, true, true);
      }
    }
  }
}
