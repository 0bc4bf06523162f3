/*
 * Builds and lays out the print section that lists the global data block and its known parameters,
 * but only for a classic CPU; for other CPUs both steps do nothing. InitStructure must run first.
 * It fills a root node with a header element and an AddressTable node whose element 0 holds the
 * column headings and whose later elements each hold one three-string row. LayoutStructure then
 * reads that tree back by key, writes the header and a three-column table, and emits one row for
 * each element after the headings.
 */
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Printing.Resources;
using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.Safety.Printing
{
  internal class StructureGlobInfo : Structure
  {
    /// <summary>
    /// Returns the prefix for xml nodes used for this structure
    /// </summary>
    protected override string GetContentPrefix()
    {
      return "_8_GlobInfo";
    }

    /// <summary>
    /// Discard of the working objects for this structure.
    /// </summary>
    override public void Discard()
    {
      WorkingContext = null;
    }

    /// <summary>
    /// Method to initialize the structure used for printing
    /// Format is following:
    /// Level Description  Symbolical Address
    /// 0000  Modul-Kennung/Adr.-Bereich/-Geber  F_PROG_SIG
    /// 0001  Betriebsart*)                      MODE
    /// 0002  Funktionsfehlernummer              ERROR
    /// 0003  Prozessabbild-Zeitstempel          F_PROG_DAT
    /// 0004  Hilfsvariablen f. Kanal 0          VKE0
    /// 0005  Hilfsvariablen f. Kanal 1          VKE1
    /// </summary>
    protected override void InitStructure()
    {
      if (IsClassicCpu)
      {
        InitStructureForClassic();
      }
    }

    /// <summary>
    /// Method to initialize the structure used for printing, only for classic CPU
    /// Refer to InitStructure
    /// </summary>
    private void InitStructureForClassic()
    {
      IFailsafePrintDataEngine failsafePrintDataEngine = ComponentProvider.FailsafePrintDataEngine;
      // RootNode is rebuilt on every call, so an earlier tree is replaced rather than extended;
      // the header is added before the table node.
      RootNode = CreatePrintNode("Root");
      RootNode.Add(CreatePrintElementWithKey(Master.GlobInfo_Header));

      IPrintNode addressTable = CreatePrintNode("AddressTable");
      RootNode.AddPrintNode(addressTable);

      {
        // Heading row: it must stay element 0 of the table, because the row writer skips index 0
        // and the layout reads the column titles from it.
        string[] description =
        {
          Master.GlobInfo_Description,
          Master.GlobInfo_AbsoluteAddress,
          Master.GlobInfo_SymbolicAddress,
        };
        addressTable.Add(CreatePrintElementWithObject(description));
      }

      IFailsafePrintParamGlobDB failsafePrintParamGlobDB = failsafePrintDataEngine.GlobDB;
      IBlock globDbTyp = failsafePrintParamGlobDB?.Block?.Block;
      // Without a block, only the heading row exists; the table is still laid out but gets no data
      // rows.
      if (globDbTyp == null)
      {
        return;
      }

      string globDbSymbName = BasicPrintLogic.GetBlockSymbolicName(globDbTyp);
      string globDbAbsName = BasicPrintLogic.GetBlockAbsoluteName(globDbTyp);

      {
        // The first data row names the block itself, with its absolute and symbolic names.
        string[] description =
        {
          Master.GlobInfo_FSharedDB,
          globDbAbsName,
          globDbSymbName,
        };
        addressTable.Add(CreatePrintElementWithObject(description));
      }

      // Rows follow the fixed order of the known-name array. Each row gets a resource description,
      // the parameter's absolute address from the block, and the name formatted through the symbol
      // syntax resource.
      IEnumerable<string> knownSymbolicNameList = GetArrayKnownSymbolicName();
      foreach (string symbolicName in knownSymbolicNameList)
      {
        string description = GetDescriptionBySymbolicName(symbolicName);
        // failsafePrintParamGlobDB is non-null here, since a null one would have left globDbTyp
        // null and returned above.
        string absoluteName = GetAbsoluteNameBySymbolicName(failsafePrintParamGlobDB, symbolicName);
        string symbolicNameMadeUp = string.Format(Master.GlobInfo_SymbolicNameSyntax, symbolicName);
        string[] description1 =
        {
          description,
          absoluteName,
          symbolicNameMadeUp,
        };
        addressTable.Add(CreatePrintElementWithObject(description1));
      }
    }

    /// <summary>
    /// Method to layout the document structure based on the structure
    /// Refer to method InitStructure for the correct layout
    /// </summary>
    /// <param name="clientContentDocument">The document for which the structure is to be layed out</param>
    protected override void LayoutStructure(IClientContentDocument clientContentDocument)
    {
      if (clientContentDocument == null)
      {
        return;
      }

      if (IsClassicCpu)
      {
        LayoutStructureForClassic(clientContentDocument);
      }
    }

    /// <summary>
    /// Method to layout the document structure, based on the structure
    /// Refer to method InitStructure for the correct layout, only for classic CPU
    /// Refer to Layout Structure
    /// </summary>
    /// <param name="ccd">The document for which the structure is to be layed out</param>
    private void LayoutStructureForClassic(IClientContentDocument ccd)
    {
      {
        ClientContentItem header1 = BasicPrintContent.GetHeader1(GetKey("0"));
        ccd.AddClientContentItem(header1);
      }

      // Keys "0 0 0" to "0 0 2" read the three heading strings stored first in the AddressTable
      // node and use them as column titles.
      string description = GetStringData("0 0 0");
      string absoluteName = GetStringData("0 0 1");
      string symbolicName = GetStringData("0 0 2");

      // The table is written into its own client content item, which is added to the document only
      // after its XML is complete.
      XmlWriter table1Xw = ccd.CreateClientContentItem(GetContentItemId("AddressTable"));
      BasicPrintContent.WriteSingleFragmentTable(table1Xw, IntendedLayout.Table);

      table1Xw.WriteStartElement("RootColumns");
      // Widths 45, 25 and 30 add up to 100 and follow the description, absolute address and
      // symbolic address order that every row uses.
      BasicPrintContent.WriteLeafColumnDescription(
        table1Xw,
        description,
        "45");
      BasicPrintContent.WriteLeafColumnDescription(
        table1Xw,
        absoluteName,
        "25");
      BasicPrintContent.WriteLeafColumnDescription(
        table1Xw,
        symbolicName,
        "30");
      table1Xw.WriteEndElement();

      IPrintNode node = GetNode("0");
      GlobInfoGetLeafRowContent(node, table1Xw);
      // Closes the element left open before RootColumns, so it must come after all LeafRow
      // elements.
      table1Xw.WriteEndElement();
      ccd.AddClientContentItem(table1Xw);
    }

    #region private_methods
    /// <summary>
    /// Returns "??" when the request itself is unusable (no block parameters, or an empty or
    /// unknown name). Returns "--" when a known name has no absolute address, that is, when
    /// GetParamInfo fails or yields an empty string.
    /// </summary>
    private string GetAbsoluteNameBySymbolicName(IFailsafePrintParamGlobDB failsafePrintParamGlobDB, string symbolicName)
    {
      if (failsafePrintParamGlobDB == null)
      {
        return "??";
      }

      if (symbolicName == null)
      {
        return "??";
      }

      if (string.IsNullOrEmpty(symbolicName))
      {
        return "??";
      }

      if (!IsKnownSymbolicName(symbolicName))
      {
        return "??";
      }

      string absoluteName;
      bool ret = failsafePrintParamGlobDB.GetParamInfo(symbolicName, out absoluteName);
      if (!ret)
      {
        return "--";
      }

      if (string.IsNullOrEmpty(absoluteName))
      {
        return "--";
      }

      return absoluteName;
    }

    /// <summary>
    /// Defines the row order of the table. A name added here must also be added to
    /// IsKnownSymbolicName and GetDescriptionBySymbolicName, or its address and description print
    /// as "??".
    /// </summary>
    private IEnumerable<string> GetArrayKnownSymbolicName()
    {
      string[] knownSymbolicName =
      {
        "F_PROG_SIG",
        "MODE",
        "ERROR",
        "F_PROG_DAT",
        "VKE0",
        "VKE1",
      };

      return knownSymbolicName;
    }

    private bool IsKnownSymbolicName(string symbolicName)
    {
      switch (symbolicName)
      {
        case "F_PROG_SIG":
        case "MODE":
        case "ERROR":
        case "F_PROG_DAT":
        case "VKE0":
        case "VKE1":
          return true;
      }

      return false;
    }

    /// <summary>
    /// Unknown names fall through to "??".
    /// </summary>
    private string GetDescriptionBySymbolicName(string symbolicName)
    {
      switch (symbolicName)
      {
        case "F_PROG_SIG":
          return Master.GlobInfo_DescriptionFProgSig;

        case "MODE":
          return Master.GlobInfo_DescriptionMode;

        case "ERROR":
          return Master.GlobInfo_DescriptionError;

        case "F_PROG_DAT":
          return Master.GlobInfo_DescriptionFProgDat;

        case "VKE0":
          return Master.GlobInfo_DescriptionVke0;

        case "VKE1":
          return Master.GlobInfo_DescriptionVke1;
      }

      return "??";
    }

    private void GlobInfoGetLeafRowContent(IPrintNode printNode, XmlWriter xw)
    {
      // Element 0 is the heading row, so fewer than two elements means there are no data rows.
      // With the block present there are eight elements (headings, block row, six parameters), and
      // rows 1 to 7 are written.
      int elementCount = GetElementCount(printNode);
      if (elementCount < 2)
      {
        return;
      }

      for (int i = 1; i < elementCount; i++)
      {
        IPrintElement globInfoPrintElement = printNode.List[i];

        xw.WriteStartElement("LeafRow");
        // Three cells per row, matching the three strings stored for each row in
        // InitStructureForClassic and the three column descriptions.
        int columnCount = 3;
        for (int j = 0; j < columnCount; j++)
        {
          BasicPrintContent.WriteTextCellSimpleTextLine(
            xw,
            GetStringData(globInfoPrintElement, j));
        }
        xw.WriteEndElement();
      }
    }
    #endregion
  }
}
