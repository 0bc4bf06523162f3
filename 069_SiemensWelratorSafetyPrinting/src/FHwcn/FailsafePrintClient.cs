/*
 * Builds a fixed sample print tree for a fail-safe hardware configuration and returns it through
 * the print-client interface. GetPrintData loads the print server through the working context's
 * DLC manager and asks it for twelve nodes and many key/value print elements. It links the nodes
 * into one Master, one Slave, two Modules under that Slave and four Channels under each Module,
 * fills them with literal values, and returns the root. The server creates every node and element,
 * so their concrete types and numbering are decided there. GetService hands out this instance only
 * for its own exact type.
 */
using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Printing.FHwcn {
  /// <summary>
  /// Class contains methods for the print of F-CPU hardware configuration on client side.
  /// </summary>
  public class FailsafePrintClient : AbstractDlc, IServiceProvider, Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintClient {
    /// <summary>
    /// Dummy constructor to disable default constructor
    /// </summary>
    private FailsafePrintClient() {
    }


    /// <summary>
    /// This is an explicit interface implementation, so callers reach it only through an
    /// IFailsafePrintClient reference. The result is the Master node typed as object, or null when
    /// no print server could be obtained. The tree is built only from literals, so every call
    /// returns a new tree with the same content.
    /// </summary>
    object Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintClient.GetPrintData(object printControl) {
      // The as-cast yields null both when the load returns nothing and when the loaded DLC does
      // not implement IFailsafePrintServer. The guard below handles both cases the same way.
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer oPrintServer = WorkingContext.DlcManager.Load(Siemens.Welrator.Safety.Interface.Dlcs.FailsafePrintServer, false) as Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IFailsafePrintServer;
      if (null == oPrintServer) {
        // No print server means no tree at all. Callers must handle a null result, not an empty
        // root.
        return null;
      }

      // If the loaded server is the FailsafePrintServer class, each CreatePrintNode call stamps
      // the node with the server's next creation number. The twelve nodes then get consecutive
      // numbers in the order of these lines. Nothing here resets the counter, so a later call
      // continues from where the previous one ended.
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode rootNode = oPrintServer.CreatePrintNode("Master", "p000");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node01 = oPrintServer.CreatePrintNode("Slave", "p001");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode myNode011 = oPrintServer.CreatePrintNode("Module", "p002");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode myNode0111 = oPrintServer.CreatePrintNode("Channel", "p003");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode myNode0112 = oPrintServer.CreatePrintNode("Channel", "p004");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode myNode0113 = oPrintServer.CreatePrintNode("Channel", "p005");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode myNode0114 = oPrintServer.CreatePrintNode("Channel", "p006");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node02 = oPrintServer.CreatePrintNode("Module", "p007");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node021 = oPrintServer.CreatePrintNode("Channel", "p008");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node022 = oPrintServer.CreatePrintNode("Channel", "p009");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node023 = oPrintServer.CreatePrintNode("Channel", "p010");
      Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintNode node024 = oPrintServer.CreatePrintNode("Channel", "p011");

      // The nodes are only linked here, after all of them exist. The resulting depth is Master,
      // Slave, Module, Channel.
      rootNode.AddPrintNode(node01);
      node01.AddPrintNode(myNode011);

      // Each of the four Channel nodes p003 to p006 is a child of the first Module, p002.
      myNode011.AddPrintNode(myNode0111);
      myNode011.AddPrintNode(myNode0112);
      myNode011.AddPrintNode(myNode0113);
      myNode011.AddPrintNode(myNode0114);

      // The second Module, p007, is added to the Slave node rather than to the first Module, so
      // the two Modules are siblings.
      node01.AddPrintNode(node02);

      // The Channels p008 to p011 belong to the second Module in the same way that p003 to p006
      // belong to the first.
      node02.AddPrintNode(node021);
      node02.AddPrintNode(node022);
      node02.AddPrintNode(node023);
      node02.AddPrintNode(node024);

      //----------- Master/CPU -------------------
      rootNode.Add(oPrintServer.CreatePrintElement("CpuAdressRange", "F_destination_address_range", "1 .. 6"));

      //----------- Slave/DI -------------------
      node01.Add(oPrintServer.CreatePrintElement("Header", "Header", "Profinet I/O System 100 Station 1 / Station name"));

      // The elements are added in an order that differs from PrintMap.GetRank. For example, Slot
      // (101) comes before Name (100) and Header (1). A map keeps this insertion order unless
      // SortByRank is called on it.
      myNode011.Add(oPrintServer.CreatePrintElement("Slot", "Slot", "1"));
      myNode011.Add(oPrintServer.CreatePrintElement("FStartAddress", "F Base Address", "1000"));
      myNode011.Add(oPrintServer.CreatePrintElement("Header", "Header", "IO device (100), Slot 1"));
      myNode011.Add(oPrintServer.CreatePrintElement("OrderNumber", "Order No.", "6ES7138-4FA03-0AB0"));
      myNode011.Add(oPrintServer.CreatePrintElement("ShortName", "Short name", "4/8 F-DI DC24V"));
      myNode011.Add(oPrintServer.CreatePrintElement("Name", "Name", "4/8 F-DI DC24V"));
      // The input range starts at the same value, 1000, as the F Base Address given two lines
      // above.
      myNode011.Add(oPrintServer.CreatePrintElement("InputAddress", "Input address", "1000 .. 1005"));
      // The destination address 1 here and 3 on the second Module both fall inside the "1 .. 6"
      // range attached to the Master node.
      myNode011.Add(oPrintServer.CreatePrintElement("FDestinationAddress", "F destination address", "1"));
      myNode011.Add(oPrintServer.CreatePrintElement("ParameterSignature", "Parameter signature (w/o addresses)", "0xB1AB (45483)"));
      myNode011.Add(oPrintServer.CreatePrintElement("DipSwitch", "DIP Switch (9..0)", "0000000001"));
      myNode011.Add(oPrintServer.CreatePrintElement("FMonitoringTime", "F monitoring time (ms)", "150"));
      myNode011.Add(oPrintServer.CreatePrintElement("InputDelay", "Input delay (ms)", "3"));
      myNode011.Add(oPrintServer.CreatePrintElement("ShortCircuitTest", "Short circuit test", "Cyclic"));
      myNode011.Add(oPrintServer.CreatePrintElement("FaultBehaviour", "Behavior after Channel fault", "Module passivation"));

      // Only this channel has sensor evaluation "1oo2", and only it carries the discrepancy
      // behaviour, time and reintegration elements.
      myNode0111.Add(oPrintServer.CreatePrintElement("Name", "Name", "Channel 0,4"));
      myNode0111.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      myNode0111.Add(oPrintServer.CreatePrintElement("SensorSupply", "Sensor supply", "Internal"));
      myNode0111.Add(oPrintServer.CreatePrintElement("SensorEvaluation", "Sensor evaluation", "1oo2"));
      myNode0111.Add(oPrintServer.CreatePrintElement("SensorConnection", "Type of sensor interconnection", "2 channel equivalent"));
      myNode0111.Add(oPrintServer.CreatePrintElement("DiscrepancyBehavior", "Behavior of discrepancy", "Supply last valid value"));
      myNode0111.Add(oPrintServer.CreatePrintElement("DiscrepancyTime", "Discrepancy time (ms)", "10"));
      myNode0111.Add(oPrintServer.CreatePrintElement("Reintegration", "Reintegration after discrepancy error", "Test 0 Signal not neccessary"));

      // With "1oo1" evaluation and a one-channel interconnection, this channel gets no discrepancy
      // elements.
      myNode0112.Add(oPrintServer.CreatePrintElement("Name", "Name", "Channel 1,5"));
      myNode0112.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      myNode0112.Add(oPrintServer.CreatePrintElement("SensorSupply", "Sensor supply", "Internal"));
      myNode0112.Add(oPrintServer.CreatePrintElement("SensorEvaluation", "Sensor evaluation", "1oo1"));
      myNode0112.Add(oPrintServer.CreatePrintElement("SensorConnection", "Type of sensor interconnection", "1 channel"));

      // The inactive channels carry only Name and Activated. Their other settings are simply not
      // added to the tree.
      myNode0113.Add(oPrintServer.CreatePrintElement("Name", "Name", "Channel 2,6"));
      myNode0113.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "False"));

      myNode0114.Add(oPrintServer.CreatePrintElement("Name", "Name", "Channel 3,7"));
      myNode0114.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "False"));


      //----------- Slave/DO -------------------
      node02.Add(oPrintServer.CreatePrintElement("Slot", "Slot", "4"));
      // The second Module uses the same element ids as the first where they overlap, so they rank
      // alike when sorted. It has no InputAddress, InputDelay or ShortCircuitTest elements.
      node02.Add(oPrintServer.CreatePrintElement("FStartAddress", "F Base Address", "1012"));
      node02.Add(oPrintServer.CreatePrintElement("Header", "Header", "IO device (101), Slot 4"));
      node02.Add(oPrintServer.CreatePrintElement("OrderNumber", "Order No.", "6ES7138-4FB02-0AB0"));
      node02.Add(oPrintServer.CreatePrintElement("ShortName", "Short name", "4/8 F-DO DC24V/2A"));
      node02.Add(oPrintServer.CreatePrintElement("Name", "Name", "4/8 F-DO DC24V/2A"));
      node02.Add(oPrintServer.CreatePrintElement("FDestinationAddress", "F destination address", "3"));
      node02.Add(oPrintServer.CreatePrintElement("ParameterSignature", "Parameter signature (w/o addresses)", "0x494B (18763)"));
      node02.Add(oPrintServer.CreatePrintElement("DipSwitch", "DIP Switch (9..0)", "0000001100"));
      node02.Add(oPrintServer.CreatePrintElement("FMonitoringTime", "F monitoring time (ms)", "150"));
      node02.Add(oPrintServer.CreatePrintElement("FaultBehaviour", "Behavior after Channel fault", "Channel passivation"));

      // Each DO channel gets the same four ids. Only the Name value differs between these
      // channels.
      node021.Add(oPrintServer.CreatePrintElement("Name", "Name", "DO Channel 0"));
      node021.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      node021.Add(oPrintServer.CreatePrintElement("ReadbackTime", "Readback time (ms)", "1"));
      node021.Add(oPrintServer.CreatePrintElement("DiagnoseWireBreak", "Diagnostics: wire break", "True"));

      node022.Add(oPrintServer.CreatePrintElement("Name", "Name", "DO Channel 1"));
      node022.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      node022.Add(oPrintServer.CreatePrintElement("ReadbackTime", "Readback time (ms)", "1"));
      node022.Add(oPrintServer.CreatePrintElement("DiagnoseWireBreak", "Diagnostics: wire break", "True"));

      node023.Add(oPrintServer.CreatePrintElement("Name", "Name", "DO Channel 2"));
      node023.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      node023.Add(oPrintServer.CreatePrintElement("ReadbackTime", "Readback time (ms)", "1"));
      node023.Add(oPrintServer.CreatePrintElement("DiagnoseWireBreak", "Diagnostics: wire break", "True"));

      // This node is the fourth DO channel and prints with the name "DO Channel 3".
      node024.Add(oPrintServer.CreatePrintElement("Name", "Name", "DO Channel 3"));
      node024.Add(oPrintServer.CreatePrintElement("Activated", "Activated", "True"));
      node024.Add(oPrintServer.CreatePrintElement("ReadbackTime", "Readback time (ms)", "1"));
      node024.Add(oPrintServer.CreatePrintElement("DiagnoseWireBreak", "Diagnostics: wire break", "True"));

      // The root is returned as object. The caller must cast it back to IPrintNode to walk the
      // tree.
      return rootNode;
    }

    public string GetLocalizedText(string id) {
      return string.Empty;
    }

    /// <summary>
    /// Gets requested service, if available
    /// </summary>
    /// <param name="serviceType">requested service type</param>
    /// <returns>requested service; null if no service available</returns>
    public object GetService( Type serviceType ) {
      // Type equality is exact. Asking for IFailsafePrintClient, IServiceProvider or a base type
      // returns null, not this instance.
      if (serviceType == typeof(FailsafePrintClient)) {
        return this;
      }

      return null;
    }
  }
}
