/*
 * Builds adapter objects (modules, module containers and master systems) from node descriptions.
 * It picks a concrete class by the AdapterType value and passes each object the shared station and
 * service provider. The creation methods follow one shape: read the node's line data if export is
 * on, change some node properties for certain types, construct the object, then append a record of
 * it to an export file. Several entry points feed into the private GetNewModule dispatcher and
 * differ only in how they prepare the node first. Modules get a station only after SetStation has
 * been called, and ExportTopNode starts a fresh export file.
 */
namespace Siemens.Welrator.RSE.Logic.Adapter
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using Siemens.Welrator.Rse.Interfaces.Adapter;
  using Siemens.Welrator.Rse.Interfaces.Logic.Hardware;
  using Siemens.Welrator.Rse.Interfaces.StlStructures;
  using Siemens.Welrator.Rse.Logic.Adapter;
  using Siemens.Welrator.RSE.Interfaces.Adapter;
  using Siemens.Welrator.RSE.Logic.Adapter.central;
  using Siemens.Welrator.RSE.Logic.Adapter.decentral;
  using Siemens.Welrator.RSE.Logic.Services;

  internal class ModuleFactory : IModuleFactory
  {
    /// <summary>
    /// Every export record goes to this file. WriteLineToFile appends to it, and ExportTopNode
    /// deletes it to start over.
    /// </summary>
    private const string m_ExportFileName = @"D:/RSEOutput/DNNGraphImportExport/ModuleFactory.dat";
    /// <summary>
    /// The flag is static, so one switch controls export for every factory instance. When it is
    /// false, no node line data is read and nothing is written.
    /// </summary>
    internal static bool m_ExportToFile;

    private readonly IServiceProvider m_ServiceProvider;
    /// <summary>
    /// Starts as null and is set only through SetStation. Each constructor call reads it at
    /// creation time, so objects created before SetStation receive null.
    /// </summary>
    private IStation m_Station;

    #region Public Properties

    public List<IMasterSystem> ListMasterSystem
    {
      get { throw new NotImplementedException(); }
    }

    #endregion

    #region Internal properties

    public List<IModule> ListModule
    {
      get { throw new NotImplementedException(); }
    }

    public List<IModuleContainer> ListModuleContainer
    {
      get { throw new NotImplementedException(); }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Only the provider is taken here. The station is supplied later through SetStation.
    /// </summary>
    public ModuleFactory(IServiceProvider serviceProvider)
    {
      m_Station = null;
      m_ServiceProvider = serviceProvider;
    }

    #endregion


    #region Private methods

    /// <summary>
    /// Each call opens the file, appends one line and closes it, creating the file if it is absent.
    /// File.AppendText throws if the folder does not exist, so export only works when that folder
    /// is present.
    /// </summary>
    private static void WriteLineToFile(string sText)
    {
      using (StreamWriter write = File.AppendText(m_ExportFileName))
      {
        write.WriteLine(sText);
      }

    }

    /// <summary>
    /// A record is a leading semicolon followed by three semicolon-separated fields, with the
    /// adapter type written as its numeric value. For example, a type with value 7, object text "M"
    /// and node line "N" gives ";7;M;N".
    /// </summary>
    private static string GetText(AdapterType adapterType, string sModuleContainer, string sNodeLineData)
    {
      return ";" 
        + ((ushort)adapterType).ToString() 
        + ";" + sModuleContainer 
        + ";" + sNodeLineData;
    }

    #endregion


    #region Public Interface

    /// <summary>
    /// Only ModulePartPNIO is handled; any other type throws before anything is logged. Unlike the
    /// ModulePartPNIO case in GetNewModule, this method also calls SetToVirtualAdressBG on the
    /// module after it is constructed.
    /// </summary>
    IModule IModuleFactory.GetNewModuleAndSetToVirtualAdressBG(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer)
    {
      IModule retVal;
      string sNodeLine = "";

      // The line data is read before Peripherie is changed below, so the record shows the node as
      // it was passed in.
      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      
      if (adapterType == AdapterType.ModulePartPNIO)
      {
        node.Peripherie = Peripherie.Virtual;
        PnioDnnModule module = new PnioDnnModule(
          adapterType,
          m_Station,
          node,
          moduleContainer,
          m_ServiceProvider
          );
        
        module.SetToVirtualAdressBG();
        retVal = module;
      }
      else
      {
        throw new NotImplementedException();
      }

      // This line logs the module's text, like the other creation methods.
      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }

    /// <summary>
    /// Dispatcher for the plain module overloads. The caller has already read sNodeLine, so each
    /// case only builds the object. Some cases set the node's Peripherie first so that the
    /// constructor sees the new value. An unlisted type throws NotImplementedException, and then
    /// nothing is written to the export file.
    /// </summary>
    private IModule GetNewModule(string sNodeLine, AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer)
    {
      IModule retVal;

      switch(adapterType)
      {
        case AdapterType.DeviceEt200PBHead:
          retVal = new Et200EcoPbHeadDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModuleHeadDP:
          retVal = new Dpv0HeadDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartDNN:
          retVal = new DpDnnModuleWithDnnIdFromLogicalAddress(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModuleHeadSubmodule: //DPV1_Slave_SubmodulHead
          retVal = new DpHeadDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModuleHeadDPV1:
          node.Peripherie = Peripherie.Remote; //no Virtual in dpv1headmodul
          retVal = new DpHeadDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartCentral:
          retVal = new central.CentralCPMasterPB(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalModule: //PN default
          retVal = new CentralDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalController: //PNCP
          retVal = new CentralPNCP(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.DeviceEt200PBSlave:
          retVal = new Et200EcoPbDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartPower:
          retVal = new DpDnnPowerModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        case AdapterType.ModulePartDS1:
          retVal = new DPModulDS1Tunnel(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        case AdapterType.ModulePartDpSlave:
          retVal = new DpDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ISlaveModule: 
          retVal = new ISlaveModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        case AdapterType.ModuleDPDnn:
          // Remote is forced here, while the IDevice and PNIO cases below force Virtual. Cases
          // without an assignment keep whatever Peripherie the node already has.
          node.Peripherie = Peripherie.Remote;
          retVal = new DpDnnModuleOfPseudoISlave(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModuleHeadIDevice:
          node.Peripherie = Peripherie.Virtual;
          retVal = new IDeviceArtigHead(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        // ModulePartPnio and ModulePartPNIO are separate members that build different classes.
        // Only ModulePartPNIO sets Peripherie to Virtual.
        case AdapterType.ModulePartPnio:
          retVal = new PnioDnnModuleVirtualChannel(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
          case AdapterType.CentalSmModule: 
          retVal = new CentralSmDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalPnioController: 
          retVal = new CentralPnioController(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartIeP: 
          retVal = new IEPBMaster(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalPNSubmodule:
          retVal = new central.DpMasterSubmodule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.DeviceSubmodule:
          retVal = new central.DpSubmodule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalDNNPort:
          retVal = new CentralDnnPortSubmodule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartIDevice: 
          node.Peripherie = Peripherie.Virtual;
          retVal = new IDeviceArtigModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        case AdapterType.ModulePartPNIO:
          node.Peripherie = Peripherie.Virtual;
          retVal = new PnioDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;
          
        case AdapterType.ModulePartPnPower:
          node.Peripherie = Peripherie.Virtual;
          retVal = new PsuPnioDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartPMSub:
          node.Peripherie = Peripherie.Virtual;
          retVal = new PsupnHeadSubDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModuleHead:
          retVal = new PnioHeadDnnModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalImModule:
          retVal = new central.CentralDnnImModule(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.CentalPMModule: 
          retVal = new CentralPMWithDiagnostics(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        case AdapterType.ModulePartDS1WAWB:
          retVal = new DPModulDS1TunnelWAWB(adapterType, m_Station, node, moduleContainer, m_ServiceProvider);
          break;

        default:
          throw new NotImplementedException();
      }

      // Reached only after construction succeeds, so each record pairs the created object's text
      // with the node line read by the caller.
      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }



    /// <summary>
    /// The line data is read here because the dispatcher does not read it itself. The node is not
    /// changed before dispatch.
    /// </summary>
    IModule IModuleFactory.GetNewModule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer)
    {
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }
      
      return GetNewModule(sNodeLine, adapterType, node, moduleContainer);
    }

    /// <summary>
    /// Before dispatch, the Headmodule flag is cleared on the node's DeviceItemType, and it stays
    /// cleared afterwards. A node without a DeviceItemType is dispatched without the change.
    /// Because the line data is read first, the export record shows the flag's earlier value.
    /// </summary>
    IModule IModuleFactory.GetNewModuleNoHeadmodule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer)
    {
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }
      
      if (node.DeviceItemType != null)
      {
        node.DeviceItemType.Headmodule = false;
      }
      return GetNewModule(sNodeLine, adapterType, node, moduleContainer);
    }

    /// <summary>
    /// Works like GetNewModuleNoHeadmodule but sets the Headmodule flag to true. That value remains
    /// on the node for any later creation that reads it.
    /// </summary>
    IModule IModuleFactory.GetNewModuleAsHeadmodule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer)
    {
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }
      
      if (node.DeviceItemType != null)
      {
        node.DeviceItemType.Headmodule = true;
      }
      return GetNewModule(sNodeLine, adapterType, node, moduleContainer);
    }

    /// <summary>
    /// Call this before the other export calls so that the file holds only the current run. It
    /// deletes the existing file and writes the station record with "topNode" as the object text.
    /// Without this, records keep appending to earlier content.
    /// </summary>
    void IModuleFactory.ExportTopNode(INodeBaseInfo node)
    {
      if (m_ExportToFile == true)
      {
        File.Delete(m_ExportFileName);
        WriteLineToFile(GetText(AdapterType.RseStation, "topNode", node.GetLineData()));
      }
    }

    IModule IModuleFactory.GetNewModule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer,
      IModule aSiCPMaster, byte asiAdress, int iVirtualAddress)
    {
      IModule retVal;
      string sNodeLine = "";

      // A negative iVirtualAddress leaves DnnId unchanged. Otherwise the value is truncated to
      // ushort, so 70000 becomes 4464. DnnId is set before the line data is read, so the record
      // shows the new DnnId.
      if (iVirtualAddress >= 0)
      {
        node.NodeBase.DnnId = (ushort)iVirtualAddress;
      }

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      // Only ModuleASiSlave is built here. The slave receives the master, the ASi address and the
      // same virtual address that may have been written to DnnId above.
      if (adapterType == AdapterType.ModuleASiSlave)
      {
        retVal = new ASiSlave(adapterType, m_Station, node, moduleContainer, m_ServiceProvider, aSiCPMaster, asiAdress, iVirtualAddress);
      }
      else
      {
        throw new NotImplementedException();
      }

      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }

    /// <summary>
    /// maxSubsystemId is passed by ref to each constructor, so any change made during construction
    /// reaches the caller. A sequence of calls can therefore share one running value.
    /// </summary>
    IModule IModuleFactory.GetNewModule(AdapterType adapterType, INodeBaseInfo node, IModuleContainer moduleContainer, 
      ref int maxSubsystemId)
    {
      IModule retVal;
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      switch (adapterType)
      {
        case AdapterType.ModulePartASi:
          retVal = new CentralASiCPMaster(
            adapterType,
            m_Station,
            node,
            moduleContainer,
            m_ServiceProvider,
            ref maxSubsystemId
            );
          break;
          
        case AdapterType.ModulePartCPDP:
          retVal = new decentral.ASiCPMaster
            (adapterType, m_Station, node, moduleContainer, m_ServiceProvider, ref maxSubsystemId);
          break;

        // Builds the same class as ModulePartCPDP, but first sets the node's HierarchyLevel to
        // Module, after the line data was read.
        case AdapterType.DeviceIE100ASiMaster:
          node.HierarchyLevel = HierarchyLevel.Module;
          retVal = new decentral.ASiCPMaster
            (adapterType, m_Station, node, moduleContainer, m_ServiceProvider, ref maxSubsystemId);
          break;
        
        case AdapterType.ModulePartTUNNEL:
          retVal = new decentral.PBTunnelASiCPMaster(
            adapterType,
            m_Station,
            node,
            moduleContainer,
            m_ServiceProvider,
            ref maxSubsystemId
            );
          break;

        default:
          throw new NotImplementedException();
      }

      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }

    /// <summary>
    /// Builds containers, whose constructors take no parent container. DeviceIDevice and
    /// DeviceIO_System set Peripherie to Virtual before construction, and the other cases leave it
    /// unchanged.
    /// </summary>
    IModuleContainer IModuleFactory.GetNewModuleContainer(AdapterType adapterType, INodeBaseInfo node)
    {
      IModuleContainer retVal;
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      switch (adapterType)
      {
        case AdapterType.DeviceCentral:
          retVal = new CentralRack(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceIDevice:
          node.Peripherie = Peripherie.Virtual;
          retVal = new IDeviceExternController(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceET200PB:
          retVal = new ET200ecoPB(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceDiagRepeater:
          retVal = new DiagRepeater(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceISlave:
          retVal = new RseISlave(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceASiLink:
          retVal = new ASiLink(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceIO_System:
          node.Peripherie = Peripherie.Virtual;
          retVal = new IDeviceArtigStation(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceDpSlaveOfPseudoISlave:
          retVal = new DpSlaveOfPseudoISlave(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceDpPoint:
          retVal = new DpSlave(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceIEPBLink:
          retVal = new IEPBLink(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.DeviceGsdMlDevice:
          retVal = new GSDMLDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceIO_Device:
          retVal = new IoDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceIEASIMaster: //NT
          retVal = new IEASiDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DevicePNSoftstarter:
          retVal = new PNSoftStarterDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceET200SP:
          retVal = new ET200SPDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceDPSoftstarter:
          retVal = new DPSoftStarterDevice(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.DeviceDPSoftstarter3RW55:
          retVal = new DPSoftStarterDevice3RW5x(adapterType, m_Station, node, m_ServiceProvider);
          break;

        default:
          throw new NotImplementedException();
      }

      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }

    /// <summary>
    /// Affects only objects created after this call. Objects already built keep the station they
    /// were given.
    /// </summary>
    void IModuleFactory.SetStation(IStation station)
    {
      m_Station = station;
    }

    /// <summary>
    /// Both MasterPNDPIOController variants build CentralIoSystem. Only the plain variant forces
    /// Virtual; the LocalCompStationAddress variant leaves Peripherie as it is. The Remote variants
    /// and MasterIeP force Remote before construction.
    /// </summary>
    IMasterSystem IModuleFactory.GetNewMasterSystem(AdapterType adapterType, INodeBaseInfo node)
    {
      IMasterSystem retVal;
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }
      
      switch (adapterType)
      {
        case AdapterType.MasterPNDPIOController:
          node.Peripherie = Peripherie.Virtual;
          retVal = new CentralIoSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.MasterPNDPIOController_LocalCompStationAddress:
          retVal = new CentralIoSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.MasterPNDPIOSubmodule: // PN
          retVal = new CentralSubModuleMasterSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.MasterPNDPIOSubmoduleRemote: // DP
          node.Peripherie = Peripherie.Remote;
          retVal = new CentralSubModuleMasterSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;
          
        case AdapterType.MasterPNDPIOControllerRemote:
          node.Peripherie = Peripherie.Remote;
          retVal = new CentralMasterSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;

        case AdapterType.MasterIeP: 
          node.Peripherie = Peripherie.Remote;
          retVal = new IEPBMasterSystem(adapterType, m_Station, node, m_ServiceProvider);
          break;

        default:
          throw new NotImplementedException();
      }

      if (m_ExportToFile == true)
      {
        WriteLineToFile(GetText(adapterType, retVal.ToString(), sNodeLine));
      }

      return retVal;
    }

    /// <summary>
    /// This factory is passed to the static helper so that the helper builds modules with the same
    /// station, provider and export setting.
    /// </summary>
    void IModuleFactory.AddDummyASiSlavesto64(List<IModule> asiCPMasterList, IList<IModule> modules)
    {
      decentral.ASiCPMaster.AddDummyASiSlavesto64(this, asiCPMasterList, modules);
    }

    /// <summary>
    /// Looks up the ASi master from the node. If no master is found, the method returns null and,
    /// when export is on, records "null" as the object text. Any type other than ModuleASiSlave
    /// throws after the line data has been read, and nothing is written.
    /// </summary>
    IModule IModuleFactory.GetNewModuleASiSlave(AdapterType adapterType, INodeBaseInfo node)
    {
      IModule retVal;
      string sNodeLine = "";

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      retVal = null;

      if (adapterType == AdapterType.ModuleASiSlave)
      {
        ASiCPMaster asiMaster = ASiSlave.GetASiMaster(node);
        if (asiMaster != null)
        {
          // The slave is placed in the master's container rather than in one supplied by the
          // caller.
          IModuleContainer container = asiMaster.Container;
          
          // GetAsiAdress yields -1 when the node or its NodeBase is missing. The byte cast below
          // turns -1 into 255.
          int asiAdress = GetAsiAdress(node);

          // HierarchyLevel and Subtype are changed after the line data was read, so the record
          // shows the node before this change.
          node.HierarchyLevel = HierarchyLevel.Submodule;
          node.Subtype = new Subtype("S7300.CP.ASi.Slave");

          retVal = new ASiSlave(adapterType, m_Station, node, 
            container, m_ServiceProvider, asiMaster, (byte)asiAdress); 
        }
      }
      else
      {
        throw new NotImplementedException();
      }

      if (m_ExportToFile == true)
      {
        string sText;
        if (retVal != null)
        {
          sText = GetText(adapterType, retVal.ToString(), sNodeLine);
        }
        else
        {
          sText = GetText(adapterType, "null", sNodeLine);
        }
        WriteLineToFile(sText);
      }

      return retVal;
    }

    /// <summary>
    /// Returns -1 for a null node or a null NodeBase, and otherwise returns the stored AsiAddress.
    /// </summary>
    private static int GetAsiAdress(INodeBaseInfo nodeBaseInfo)
    {
      int asiAdress = -1;
      if (nodeBaseInfo != null)
      {
        if (nodeBaseInfo.NodeBase != null)
        {
          asiAdress = nodeBaseInfo.NodeBase.AsiAddress;
        }
      }

      return asiAdress;
    }

    /// <summary>
    /// Works like GetNewModuleASiSlave, but the slave is built on the node's grandparent. The
    /// master, container and ASi address all still come from the original node.
    /// </summary>
    IModule IModuleFactory.GetNewModuleASiSlaveParentParent(AdapterType adapterType, INodeBaseInfo node)
    {
      IModule retVal;
      string sNodeLine = "";
      IModuleContainer iModuleContainer;

      if (m_ExportToFile == true)
      {
        sNodeLine = node.GetLineData();
      }

      retVal = null;
      iModuleContainer = null;

      if (adapterType == AdapterType.ModuleASiSlave)
      {
        ASiCPMaster asiMaster = ASiSlave.GetASiMaster(node);
        if (asiMaster != null)
        {
          iModuleContainer = asiMaster.Container;
          
          int asiAdress = GetAsiAdress(node);

          // These changes are made to the original node before walking up the tree, so they remain
          // on it even if no grandparent is found.
          node.HierarchyLevel = HierarchyLevel.Submodule;
          node.Subtype = new Subtype("S7300.CP.ASi.Slave");
          // If either parent is missing, the method returns null, even though the original node
          // has already been changed.
          node = node.Parent;
          if (node != null)
          {
            node = node.Parent;
          }
          if (node != null)
          {
            retVal = new ASiSlave(adapterType, m_Station, node, 
              iModuleContainer, m_ServiceProvider, asiMaster, (byte)asiAdress); 
          }
        }
      }
      else
      {
        throw new NotImplementedException();
      }

      // The record uses the line data of the original node, not of the grandparent the slave was
      // built on.
      if (m_ExportToFile == true)
      {
        string sText;
        if (retVal != null)
        {
          sText = GetText(adapterType, retVal.ToString(), sNodeLine);
        }
        else
        {
          sText = GetText(adapterType, "null", sNodeLine);
        }
        WriteLineToFile(sText);
      }

      return retVal;
    }

    /// <summary>
    /// Writes a record for a node without creating anything. The marker "Export.Only" takes the
    /// place of the object text.
    /// </summary>
    void IModuleFactory.ExportNodeIfNeeded(AdapterType adapterType, INodeBaseInfo node)
    {
      if (m_ExportToFile == true)
      {
        string sNodeLine = node.GetLineData();
        WriteLineToFile(GetText(adapterType, "Export.Only", sNodeLine));
      }
    }

    #endregion
  }
}
