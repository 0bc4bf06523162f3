/*
 * Holds the flat list of print elements for one print entry and offers lookup by PrintId and
 * ordering by a fixed rank table. Add appends non-null elements while the list exists. The indexer
 * finds one element by id, and the List property exposes the live list. SortByRank replaces the
 * list with a copy ordered by GetRank. InitInternal creates or empties the list, and Discard drops
 * it, after which Add stops storing anything.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Printing.FHwcn {
  /// <summary>
  /// This class contains all values that should be printed.
  /// </summary>
  public class PrintMap : Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintMap {
    /// <summary>
    /// This field is null only after Discard. Add checks for that case.
    /// </summary>
    private List<Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement> m_ListPrintElement;

    /// <summary>
    /// Constructor
    /// </summary>
    public PrintMap() {
      InitInternal();
    }

    /// <summary>
    /// Clearing reuses the existing list object, so a reference taken earlier from List sees the
    /// list become empty.
    /// </summary>
    protected void InitInternal() {
      if ( null == m_ListPrintElement ) {
        m_ListPrintElement = new List<Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement>();
      }
      else {
        m_ListPrintElement.Clear();
      }
    }

    /// <summary>
    /// Because the list is set to null, elements added later through Add are silently dropped.
    /// </summary>
    public virtual void Discard() {
      if ( m_ListPrintElement != null ) {
        m_ListPrintElement.Clear();
        m_ListPrintElement = null;
      }
    }

    public override string ToString() {
      return string.Empty;
    }

    /// <summary>
    /// The Indexer returns the item of the map with the associated printId. If the list contains no item with the associated printId, the return values is null.<br/>
    /// The list should not contains multiple items with the same printId.
    /// </summary>
    /// <param name="printId">printId which is associated with the required DataElement.</param>
    /// <returns>Value of the item. If the item not exist null.</returns>
    Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintMap.this[string printId] {
      get {
        // SingleOrDefault returns null when no element matches and throws
        // InvalidOperationException when two or more share the id. The string comparison is
        // ordinal and case-sensitive.
        return m_ListPrintElement.SingleOrDefault(t => t.PrintId == printId);
      }
    }


    void Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintMap.Add(Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement element) {
      // A null element is ignored without error, and so is any element added after Discard.
      // Duplicate ids are not checked, so a second element with an existing PrintId makes the
      // indexer throw.
      if ( element != null &&  m_ListPrintElement != null) {
        m_ListPrintElement.Add( element );
      }
    }

    /// <summary>
    /// List of all items. An element can be removed.
    /// </summary>
    List<Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement> Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintMap.List {
      // Callers get the list itself, so removing items changes the map. After SortByRank a new
      // list is stored, and a reference taken before the sort no longer tracks the map.
      get { return m_ListPrintElement; }
    }

    public void SortByRank() {
      // OrderBy is stable, so elements of equal rank keep their insertion order. Example: Slot
      // (101), Name (100) and Header (1) come out as Header, Name, Slot.
      this.m_ListPrintElement = this.m_ListPrintElement.OrderBy( GetRank ).ToList();
    }

    private uint GetRank( Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing.IPrintElement printElement ) {
      // A null PrintId matches no case and falls through to the default branch.
      switch ( printElement.PrintId )
      {
      case "Header": return 1;
      case "RailSlot": return 2;

      case "PlcProtection": return 50;

      case "Name": return 100;
      case "Slot": return 101;
      case "ShortName": return 102;
      case "OrderNumber": return 103;
      case "FStartAddress": return 104;
      case "FStartAddressOutput": return 105;
      case "HardwareId": return 106;
      case "FMonitoringTime": return 107;
      case "FBaseIdStatus": return 108;
      case "FBaseId": return 109;
      case "FSourceAddress": return 110;
      case "FDestinationAddress": return 111;
      case "DipSwitch": return 112;
      case "ParameterSignature": return 113;
      case "ParameterSignatureWithAddresses": return 114;
      case "BehaviorAfterChannelFault": return 115;
      case "ReintegrationAfterChannelFault": return 116;
      case "Reintegration": return 117;
      case "FPassivation": return 118;
      case "PROFIsafeMode": return 119;
      case "FCrcSeed": return 120;
      case "ShortCircuitTest": return 121;
      case "FIdbCapable": return 130;

      case "FirmwareVersion": return 150;
      case "CpuProfisafeBaseAddress": return 151;
      case "CpuAdressRange": return 152;
      case "CpuAddressRangeWithFSourceAddress": return 153;

      case "Software_DbNumber": return 201;
      case "Software_DbName": return 202;
      case "Software_DbUsedInRuntimegroup": return 203;
      case "Software_StartAddressInput": return 204;
      case "Software_StartAddressOutput": return 205;
      case "Software_HardwareIdentifier": return 206;
      case "Software_MonitoringTime": return 207;
      case "Software_BehaviorAfterChannelFault": return 213;
      case "Software_FPassivation": return 216;
      case "Software_FCrcSeed": return 218;

      case "InputAddress": return 301;
      case "InputDelay": return 302;
      case "FaultBehaviour": return 303;
      case "Activated": return 304;

      case "SensorSupply": return 401;
      case "SensorEvaluation": return 402;
      case "SensorConnection": return 403;
      case "DiscrepancyBehavior": return 404;
      case "DiscrepancyTime": return 405;
      case "ReadbackTime": return 406;
      case "DiagnoseWireBreak": return 407;

      // Any id not in the table ranks last. Several unknown ids stay in their original relative
      // order after the sort.
      default: return uint.MaxValue;
      }
    }
  }
}
