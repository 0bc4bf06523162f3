/*
 * Prints the user data type table: a header and one row per UDT, nested under their folders, or a
 * short "no F-UDT" chapter when nothing can be printed. InitStructure fetches the root of the UDT
 * list and builds print nodes only when HasElementsToPrint is true. LayoutStructure checks that
 * same property again to choose between the empty chapter and the full table. PrintUdtList walks
 * the list tree recursively to write the XML rows.
 */
using System.Linq;
using System.Xml;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Printing.Resources;
using Siemens.Welrator.Safety.Printing.VisualArtifacts;

namespace Siemens.Welrator.Safety.Printing
{
  /// <summary>
  /// Table of user data types.
  /// </summary>
  internal class StructureUdtTable : Structure
  {
    #region constants

    /// <summary>
    /// All three columns share this alignment, unit and 36 mm width, 108 mm in total.
    /// </summary>
    private const string Alignment = "left";
    private const string Unit = "mm";

    private const string ColumnWidth = "36";
    #endregion constants

    #region private fields

    /// <summary>
    /// Root of the UDT list tree. It is set in InitStructure and cleared in DiscardStructure.
    /// </summary>
    private IFailsafeBlockListNode m_UdtListNodeRoot;

    #endregion private fields

    protected override string GetContentPrefix()
    {
      return "_5_UdtTable";
    }

    protected override void InitStructure()
    {
      // The explicit cast throws if the list root is not a block list node, and a null root stays
      // null. In both failing cases HasElementsToPrint turns false.
      m_UdtListNodeRoot = (IFailsafeBlockListNode)ComponentProvider.FailsafeUdtList.AllUserDataTypes;
      if (!HasElementsToPrint)
      {
        return;
      }

      RootNode = CreatePrintNode("Root");
      RootNode.Add(CreatePrintElementWithKey(Master.UdtTable_Header));

      var printNodeUdtTable = CreatePrintNode("UdtTable");
      RootNode.AddPrintNode(printNodeUdtTable);
      printNodeUdtTable.Add(CreatePrintElementWithObject(m_UdtListNodeRoot));
    }

    public override void DiscardStructure()
    {
      base.DiscardStructure();
      m_UdtListNodeRoot = null;
    }

    protected override void LayoutStructure(Automation.CommonServices.Printing.Content.IClientContentDocument clientContentDocument)
    {
      if (clientContentDocument == null)
        return;

      if (!HasElementsToPrint)
      {
        // The empty chapter is printed through the print server and artifact printer rather than
        // as a table.
        PrintEmptyFudtChapter(ComponentProvider.FailsafePrintServer, clientContentDocument);
        return;
      }

      AddHeader(clientContentDocument);
      AddUdtTable(clientContentDocument);
    }

    private void AddHeader(Automation.CommonServices.Printing.Content.IClientContentDocument ccd)
    {
      var headerContent = BasicPrintContent.GetHeader1(GetKey("0"));

      ccd.AddClientContentItem(headerContent);
    }

    private void AddUdtTable(Automation.CommonServices.Printing.Content.IClientContentDocument ccd)
    {
      var udtTable = ccd.CreateClientContentItem(GetContentItemId("UdtTable"));
      BasicPrintContent.WriteSingleFragmentTable(udtTable, IntendedLayout.Table, 1);

      udtTable.WriteStartElement("RootColumns");
      BasicPrintContent.WriteLeafColumnDescription(udtTable,
                                  Master.UdtTable_NameAndNumber,
                                  ColumnWidth,
                                  Alignment,
                                  Unit);
      BasicPrintContent.WriteLeafColumnDescription(udtTable,
                                  Master.UdtTable_Used,
                                  ColumnWidth,
                                  Alignment,
                                  Unit);
      BasicPrintContent.WriteLeafColumnDescription(udtTable,
                                  Master.UdtTable_Timestamp,
                                  ColumnWidth,
                                  Alignment,
                                  Unit);
      udtTable.WriteEndElement();

      // The rows are written after RootColumns closes but before the outer table element is
      // closed.
      PrintUdtList(m_UdtListNodeRoot, udtTable);

      udtTable.WriteEndElement();

      ccd.AddClientContentItem(udtTable);
    }

    private void PrintEmptyFudtChapter(IFailsafePrintServer printServer, Automation.CommonServices.Printing.Content.IClientContentDocument ccd)
    {
      var pc = new PrintContainer();
      pc.Add(new PrintHeader(Master.UdtTable_Header, 1));
      pc.Add(new PrintTextline(Master.UdtTable_NoFUdt));
      IPrintContainer printContainer = pc;

      var artifactPrinter = new Printer();
      // The artifact id is "5_" followed by the runtime type name, for example
      // "5_StructureUdtTable".
      artifactPrinter.Print(printServer, ccd, $"{5}_{this.GetType().Name}", printContainer);
    }

    /// <summary>
    /// Folder nodes recurse into their children, and other nodes are cast to UDT list elements and
    /// printed as leaf rows. A non-folder node that is not an IFailsafeUdtListElement makes the
    /// cast throw.
    /// </summary>
    private void PrintUdtList(IFailsafeBlockListNode fUdtListNode, XmlWriter xw)
    {
      if (fUdtListNode.IsFolder)
      {
        var pbFolder = fUdtListNode as IFailsafeUdtList;
        var name = GetFolderName(pbFolder);
        // root folder doesn't need its own row
        if (fUdtListNode.Parent != null)
        {
          // A folder with children becomes a HierarchyRow with ChildRows, and an empty folder
          // becomes a LeafRow. The identical test after the loop closes whichever elements were
          // opened here.
          if (fUdtListNode.Children.Count > 0)
          {
            xw.WriteStartElement("HierarchyRow");
            PrintFolder(xw, name);
            xw.WriteStartElement("ChildRows");
          }
          else
          {
            xw.WriteStartElement("LeafRow");
            PrintFolder(xw, name);
          }
        }

        foreach (var childNode in fUdtListNode.Children)
        {
          PrintUdtList(childNode, xw);
        }

        if (fUdtListNode.Parent != null)
        {
          if (fUdtListNode.Children.Count > 0)
          {
            xw.WriteEndElement(); // child rows
            xw.WriteEndElement(); // folder
          }
          else
            xw.WriteEndElement();

        }
      }
      else
      {
        xw.WriteStartElement("LeafRow");

        var fUdt = (IFailsafeUdtListElement)fUdtListNode;
        BasicPrintContent.WriteTextCellSimpleTextLine(xw, this.UdtNameAndNumber(fUdt));
        BasicPrintContent.WriteTextCellSimpleTextLine(xw, this.UdtUsedInFProgram(fUdt));
        // The third column is the UDT timestamp, formatted by the failsafe date converter.
        BasicPrintContent.WriteTextCellSimpleTextLine(xw, FailsafeDateTimeConverter.GetFailsafeTimeFormat(fUdt.Timestamp));

        xw.WriteEndElement();
      }
    }

    private void PrintFolder(XmlWriter xw, string folderName)
    {
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, folderName);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, "");
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, "");
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, "");
    }

    //only include folders which have elements(UDT/Folder) that can be printed
    private bool PrintableElementExist(IFailsafeBlockListNode fUdtListNode)
    {
      // A folder counts as printable only if some descendant is not a folder. An empty folder, or
      // one holding only empty folders, returns false.
      if (fUdtListNode.IsFolder)
        return fUdtListNode.Children.Any(childNode => PrintableElementExist(childNode));
      return true; //identified a non folder element, which can be printed i.e. UDT
    }

    private string GetFolderName(IFailsafeUdtList fUdtList)
    {
      // Returns "??" when the list or its name is null, or when the node is not a folder.
      if (fUdtList?.Name == null)
        return "??";

      if (fUdtList is IFailsafeBlockListNode node && node.IsFolder)
        return fUdtList.Name.ToString();

      return "??";
    }

    private string UdtNameAndNumber(IFailsafeUdtListElement fUdtListElement)
    {
      if (fUdtListElement?.Block == null)
        return "??";
      // Produces "Name [absolute name]", using the absolute name of the underlying block.
      return string.Format("{0} [{1}]", fUdtListElement.Name, IecplUtilities.GetAbsoluteName(fUdtListElement.Block));
    }

    private string UdtUsedInFProgram(IFailsafeUdtListElement fUdtListElement)
    {
      if (fUdtListElement == null)
        return "??";

      var states = fUdtListElement.UsedAndCompiled;
      // Only the No and Yes states map to texts. Every other state prints "--".
      switch (states)
      {
        case FailsafeBlockUsedAndCompiledState.No:
          return Master.BlockTable_UsedAndCompiledNo;
        case FailsafeBlockUsedAndCompiledState.Yes:
          return Master.BlockTable_UsedAndCompiledYes;
        default:
          return "--";
      }
    }

    private bool HasElementsToPrint
    {
      get
      {
        // False when the root is null, has no actual children, or holds only empty folders. In any
        // of these cases no print nodes are built and the empty chapter is printed.
        return m_UdtListNodeRoot != null && m_UdtListNodeRoot.ActualChildren.Count > 0 && PrintableElementExist(m_UdtListNodeRoot);
      }
    }


  }
}
