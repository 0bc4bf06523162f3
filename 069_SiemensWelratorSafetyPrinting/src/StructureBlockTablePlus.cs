/*
 * Builds the printed block table: a header row and then one row per folder and safety block under
 * the controller's program block folder, nested the same way the folders are. InitStructure
 * creates the content flag mapper and the print nodes, and LayoutStructure writes the table XML,
 * so InitStructure must run before LayoutStructure. RecurseFolder walks the folder tree depth
 * first and hands each block to RecurseBlock, which fills the four columns through the Get*
 * helpers. DiscardStructure releases the mapper before the base class discards its own state.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FailsafeProgramFolderTypeExtenders;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Printing.ContentFlagMapper;
using Siemens.Welrator.Safety.Printing.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using FailsafeBlockTable = global::Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeBlockTable;

namespace Siemens.Welrator.Safety.Printing
{
  internal class StructureBlockTablePlus : StructureBlockTable
  {
    #region private fields

    /// <summary>
    /// Decides which subfolders are printed. It is set only when InitContentFlagMapper finds a
    /// valid CPU and is cleared again by DiscardContentFlagMapper.
    /// </summary>
    private ContentFlagMapper.ContentFlagMapper m_ContentFlagMapper;

    #endregion

    protected override void InitStructure()
    {
      // The mapper is created first because the recursion during layout asks it about every
      // subfolder.
      InitContentFlagMapper();
      RootNode = CreatePrintNode("Root");
      RootNode.Add(CreatePrintElementWithKey(Master.BlockTable_Header));
      var blockTable = CreatePrintNode("BlockTable");
      RootNode.AddPrintNode(blockTable);
    }

    public override void DiscardStructure()
    {
      DiscardContentFlagMapper();
      base.DiscardStructure();
    }

    protected override void LayoutStructure(IClientContentDocument clientContentDocument)
    {
      if (clientContentDocument == null)
        return;

      base.LayoutStructure(clientContentDocument);

      // Key "0" appears to select the first print element added in InitStructure, the table header
      // text.
      var headerContent = BasicPrintContent.GetHeader1(GetKey("0"));

      clientContentDocument.AddClientContentItem(headerContent);

      var blockTableContent = clientContentDocument.CreateClientContentItem(GetContentItemId("BlockTable"));
      // This call opens the table element that the unmatched WriteEndElement after the rows
      // closes, so the column description and all rows end up inside it.
      BasicPrintContent.WriteSingleFragmentTable(blockTableContent, IntendedLayout.Table, 1);

      blockTableContent.WriteStartElement("RootColumns");

      var leftAlignment = "left";
      var milliMeterUnit = "mm";

      // The four column widths add up to 36 + 20 + 20 + 24 = 100 mm. Every row writes its cells in
      // this same order.
      BasicPrintContent.WriteLeafColumnDescription(blockTableContent,
                                  Master.BlockTable_NameAndNumber,
                                  "36",
                                  leftAlignment,
                                  milliMeterUnit);
      BasicPrintContent.WriteLeafColumnDescription(blockTableContent,
                                  Master.BlockTable_FunctionInSafetyProgram,
                                  "20",
                                  leftAlignment,
                                  milliMeterUnit);
      BasicPrintContent.WriteLeafColumnDescription(blockTableContent,
                                  Master.BlockTable_UsedAndCompiled,
                                  "20",
                                  leftAlignment,
                                  milliMeterUnit);
      BasicPrintContent.WriteLeafColumnDescription(blockTableContent,
                                  Master.BlockTable_BlockSignature,
                                  "24",
                                  leftAlignment,
                                  milliMeterUnit);

      blockTableContent.WriteEndElement(); // RootColumns
      IFCpu cpu;
      // If no valid CPU can be created, the table keeps its header and columns and gets no rows.
      FailsafeObjectFactory.TryCreate(ComponentProvider.ControllerTarget, out cpu);

      if (cpu != null && cpu.IsValid)
        RecurseFolder(cpu.ProgamBlockFolder, blockTableContent);

      // This end element has no matching start in this method. It balances the element left open
      // before RootColumns.
      blockTableContent.WriteEndElement();

      clientContentDocument.AddClientContentItem(blockTableContent);
    }


    /// <summary>
    /// Writes a row for the folder, then rows for its blocks, then recurses into its subfolders.
    /// Closing elements are written after the children so that they nest. The root folder gets no
    /// row of its own, so its contents become top-level rows.
    /// </summary>
    private void RecurseFolder(IFolder folder, XmlWriter xw)
    {
      if (!IsRootFolder(folder))
      {
        // A folder that has blocks or printed subfolders becomes a HierarchyRow with ChildRows. An
        // empty folder becomes a plain LeafRow. The same test runs again at the end to close the
        // matching elements, so its result must not change during the recursion.
        if (ContainsRelevantContent(folder))
        {
          xw.WriteStartElement("HierarchyRow");
          WriteFolderPrintContent(xw, folder);
          xw.WriteStartElement("ChildRows");
        }
        else
        {
          xw.WriteStartElement("LeafRow");
          WriteFolderPrintContent(xw, folder);
        }
      }

      foreach (IFBlock item in GetRelevantBlocksInPnvOrder(folder))
        RecurseBlock(item, xw);

      foreach (IFolder subFolder in GetRelevantSubfolders(folder))
        RecurseFolder(subFolder, xw);

      if (!IsRootFolder(folder))
      {
        if (ContainsRelevantContent(folder))
        {
          xw.WriteEndElement(); // ChildRows
          xw.WriteEndElement(); //HierarchyRow
        }
        else
          xw.WriteEndElement();
      }


    }

    private void WriteFolderPrintContent(XmlWriter xw, IFolder folder)
    {
      var name = folder.Name;
      var functionInSafetyProgram = string.Empty;
      var usedAndCompiled = string.Empty;
      var signature = GetFolderSignature(folder);

      BasicPrintContent.WriteTextCellSimpleTextLine(xw, name);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, functionInSafetyProgram);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, usedAndCompiled);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, signature);
    }

    /// <summary>
    /// Returns an empty string when the folder supplement offers no signature, and "--" when the
    /// recalculated value is 0. Otherwise it returns the value as 8 hex digits.
    /// </summary>
    private static string GetFolderSignature(IFolder folder)
    {
      var folderSignature = string.Empty;
      var folderSignatureSupplement = folder.GetSupplement<IFolderSignatureSupplement>();
      if (folderSignatureSupplement.ProvidesFolderSignature)
      {
        var signatureValue = folderSignatureSupplement.RecalculateFolderSignature().Value;

        folderSignature = signatureValue != 0 ? Converter.Get8digitHexStringFromSignature(signatureValue) : "--";
      }

      return folderSignature;
    }

    private bool IsRootFolder(IFolder folder)
    {
      return !folder.HasParentFolder;
    }

    /// <summary>
    /// Counts both sequences in full just to test whether either one is non-empty. Blocks are
    /// counted unfiltered, so any folder with at least one safety block counts as having content.
    /// </summary>
    private bool ContainsRelevantContent(IFolder folder)
    {
      var subfolderCount = GetRelevantSubfolders(folder).Count();
      var blockCount = GetRelevantBlocksInPnvOrder(folder).Count();
      return subfolderCount > 0 || blockCount > 0;
    }

    private bool IsFolderSystemBlocksFolder(IFolder folder)
    {
      if (folder != null && folder.IsValid && folder.IsOfType(FailsafeProgramFolderType.SystemBlocks))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// A subfolder is skipped when it is the system blocks folder or when the mapper does not mark
    /// it relevant. A null folder yields nothing.
    /// </summary>
    private IEnumerable<IFolder> GetRelevantSubfolders(IFolder folder)
    {
      if (folder != null)
      {
        foreach (var subfolder in folder.Folders)
        {
          if (!IsFolderSystemBlocksFolder(subfolder) && m_ContentFlagMapper.IsFolderRelevant(subfolder))
            yield return subfolder;
        }
      }
    }

    /// <summary>
    /// Returns every safety block of the folder, sorted with FBlockComparer. Nothing is filtered
    /// out. A null folder gives an empty list.
    /// </summary>
    private IEnumerable<IFBlock> GetRelevantBlocksInPnvOrder(IFolder folder)
    {
      var blocks = new List<IFBlock>();

      if (folder != null)
      {
        blocks = folder.FailsafeBlocks.ToList();
        blocks.Sort(new global::Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer.FBlockComparer());
      }

      return blocks;
    }

    private void RecurseBlock(IFBlock fBlock, XmlWriter xw)
    {
      xw.WriteStartElement("LeafRow");

      var name = GetExtendedBlockName(fBlock);
      var functionInSafetyProgram = GetFunctionInFailsafeProgram(fBlock);
      var usedAndCompiled = GetUsedAndCompiled(fBlock);
      var signature = GetSignature(fBlock);

      BasicPrintContent.WriteTextCellSimpleTextLine(xw, name);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, functionInSafetyProgram);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, usedAndCompiled);
      BasicPrintContent.WriteTextCellSimpleTextLine(xw, signature);

      xw.WriteEndElement();
    }

    /// <summary>
    /// Prints "--" for an invalid block, for a block that cannot give a functional signature, or
    /// for a signature of 0. Otherwise it prints the signature as 8 hex digits.
    /// </summary>
    private string GetSignature(IFBlock fBlock)
    {
      if (fBlock != null && fBlock.IsValid && CanBlockProvideFunctionalSignature(fBlock))
      {
        var sig = fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature.Value;
        if (sig != 0)
        {
          return Converter.Get8digitHexStringFromSignature(sig);
        }
      }
      return "--";
    }

    /// <summary>
    /// True only for blocks used in the safety program whose compile state is IN_SYNCH or
    /// IS_CHANGED.
    /// </summary>
    private bool CanBlockProvideFunctionalSignature(IFBlock fBlock)
    {
      if (fBlock != null && fBlock.IsValid)
      {
        if (fBlock.UsedInFProgram && fBlock.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.IN_SYNCH)
          return true;
        if (fBlock.UsedInFProgram && fBlock.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.IS_CHANGED)
          return true;
      }
      return false;
    }

    /// <summary>
    /// The result depends on the block's state. An invalid block gives "--". A block that is used
    /// and in sync gives its runtime group list when the print data engine has one, and "yes"
    /// otherwise. A block that is used and changed gives "out of date", and every other case gives
    /// "no".
    /// </summary>
    private string GetUsedAndCompiled(IFBlock fBlock)
    {
      if (fBlock != null && fBlock.IsValid)
      {
        if (fBlock.UsedInFProgram && fBlock.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.IN_SYNCH)
        {
          if (ComponentProvider.FailsafePrintDataEngine.BlockRtgMap.ContainsKey(fBlock.FBlockExtension))
          {
            var runtimegroupNumbers = ComponentProvider.FailsafePrintDataEngine.BlockRtgMap[fBlock.FBlockExtension];

            // Formats each runtime group number with the shortname pattern and joins the results
            // with commas. For example, two groups give two formatted entries separated by one
            // comma.
            return string.Join(",", runtimegroupNumbers.Select(t => string.Format(Master.Global_RuntimegroupShortname, t)).ToArray());
          }
          return Master.BlockTable_UsedAndCompiledYes;
        }
        else if (fBlock.UsedInFProgram && fBlock.CompileState == Lang.BlockHandling.DOLExternal.ChangeState.IS_CHANGED)
        {
          return Master.BlockTable_UsedAndCompiledOutOfDate;
        }
        else
        {
          return Master.BlockTable_UsedAndCompiledNo;
        }
      }
      return "--";
    }


    /// <summary>
    /// User-made main blocks get a type text from PlainBlockText. Everything else is reported as a
    /// protected FOB text or as "F-Systemblock".
    /// </summary>
    private string GetFunctionInFailsafeProgram(IFBlock fBlock)
    {
      if (IsPlainBlockOfUser(fBlock))
      {
        return PlainBlockText(fBlock);
      }
      else
      {
        if (fBlock.IsFob)
          return new MultiLanguageString("FobSystemProtected", typeof(Master))
            .ToString(CultureInfo.InvariantCulture);

        return "F-Systemblock";
      }
    }

    private bool IsPlainBlockOfUser(IFBlock fBlock)
    {
      if (fBlock.FBlockExtension.Origin == BlockOrigin.User && fBlock.FBlockExtension.Role == BlockMainRole.Block)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Maps FC, FB and DB to their F- labels, or to a localized protected text when the block is
    /// know-how protected. A DB counts as an instance DB only when it implements
    /// IFInstanceDataBlock. Any other block class gives "--".
    /// </summary>
    private string PlainBlockText(IFBlock fBlock)
    {
      switch (fBlock.BlockType)
      {

        case Lang.Types.DOLExternal.TypeSystem.BlockClass.Fc:
          if (!fBlock.IsKnowHowProtected)
            return "F-FC";
          else
            return new MultiLanguageString("FfcUserProtected", typeof(Master))
              .ToString(CultureInfo.InvariantCulture);
        case Lang.Types.DOLExternal.TypeSystem.BlockClass.Fb:
          if (!fBlock.IsKnowHowProtected)
            return "F-FB";
          else
            return new MultiLanguageString("FfbUserProtected", typeof(Master))
              .ToString(CultureInfo.InvariantCulture);
        case Lang.Types.DOLExternal.TypeSystem.BlockClass.Db:
          var flDb = fBlock as IFInstanceDataBlock;
          if (flDb != null)
          {
            if (!fBlock.IsKnowHowProtected)
              return "F-IDB";
            else
              return new MultiLanguageString("FidbProtected", typeof(Master))
            .ToString(CultureInfo.InvariantCulture);

          }
          else
          {
            if (!fBlock.IsKnowHowProtected)
              return "F-DB";
            else
              return new MultiLanguageString("FdbProtected", typeof(Master))
                .ToString(CultureInfo.InvariantCulture);
          }
      }
      return "--";
    }

    private void InitContentFlagMapper()
    {
      IFCpu cpu;
      FailsafeObjectFactory.TryCreate(ComponentProvider.ControllerTarget, out cpu);

      // Uses the same CPU check as LayoutStructure, so the mapper exists whenever the folder
      // recursion runs.
      if (cpu != null && cpu.IsValid)
      {
        m_ContentFlagMapper = ContentFlagMapper.ContentFlagMapper.Create(cpu.ProgamBlockFolder);
        m_ContentFlagMapper.Init();
      }
    }

    private void DiscardContentFlagMapper()
    {
      // The null check lets this run safely after a failed init or a second discard.
      if (m_ContentFlagMapper != null)
      {
        m_ContentFlagMapper.Discard();
        m_ContentFlagMapper = null;
      }
    }
  }
}
