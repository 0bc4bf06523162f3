/*
 * Shared base for importers that read a library block or data type. The constructor captures the
 * declaration being imported, its storage manager, a structural view of all members, the comment
 * manager and a target context derived from the block logic object. Derived importers can record
 * what they parsed in ContextInfo, store comments with ExtractComment and start values with
 * ApplyValues. RunSanityChecks reads those flags and the stored offsets and turns gaps into
 * warnings or exceptions. All messages go through SyslibErrorLogger, which writes the word "error"
 * as "e-rror" and throws ExportImportException for errors.
 */
#pragma warning disable CS1591, CS0108, CS0162

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Xml;
  using System.Linq;
  using System.Diagnostics;
  using System.Text.RegularExpressions;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Block.Compiler.Internal;
  using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
  using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
  using Siemens.Welrator.Lang.BlockInterface.Extensions;
  using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
  using Siemens.Welrator.Lang.BlockInterface.Validation;
  using Siemens.Welrator.Lang.CrossReference.Interfaces.CrossReference;
  using Siemens.Welrator.Lang.Toolbox.SPL.Block;
  using Siemens.Welrator.Lang.Types.Interfaces.TypeSystem.DOL;
  using Siemens.Welrator.Lang.Types.Services.Interface;
  using Siemens.Welrator.Lang.Types.Services.Internal;
  using Siemens.Welrator.Lang.Types.Services.Internal.TypeSearch.Predicates;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using Siemens.Welrator.PlcLanguages.Public.Language.Symbols;
  using Siemens.Welrator.PlcLanguages.Public.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
  using PLTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Extensions;
  using Siemens.Welrator.PlcLanguages.Internal.BlockInterface;
  using Siemens.Welrator.Lang.Tools.Common;
  using Siemens.Welrator.Lang.Xref.DOLInternal.CrossReference;

  internal abstract class LibraryImporterBase
  {
    private readonly TargetContext m_TargetContext;
    private readonly IDeclaration m_Declaration;
    private readonly IStorageManager m_StorageManager;
    private readonly IMemberStructuralView m_MemberView;
    private readonly CommentPartManager m_CommentPartManager;

    /// <summary>
    /// Allowed results of the widest-member check on data types, in bits; any other computed
    /// maximum makes SanityCheckWidestMemberOnDatatypes throw.
    /// </summary>
    private static readonly uint[] s_ValidWidestMembers = new uint[] { 1, 8, 16, 32, 64 };
    /// <summary>
    /// LCID of en-US; a comment in this culture also becomes the default text in ExtractComment.
    /// </summary>
    private static readonly int s_LcidDefaultCulture = new CultureInfo("en-US").LCID;
    /// <summary>
    /// Besides the classic-area alignment, this value is the size counted for String and Real64
    /// members in the widest-member check.
    /// </summary>
    private const uint s_ClassicAreaPaddingBitsize = 16;
    private const uint s_VolatileAreaBitAlignment = 64;
    private const uint s_RetainAreaBitAlignment = 64;

    protected enum TargetContext : byte
    {
      Classic,
      Plus,
      Datatype
    }

    /// <summary>
    /// Wraps the optional library creation log; with no log, warnings are silently dropped, but
    /// Error still throws.
    /// </summary>
    internal sealed class SyslibErrorLogger
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="SyslibErrorLogger"/> class.
      /// </summary>
      /// <param name="plcLogger">The plc logger.</param>
      public SyslibErrorLogger(VELVOTROLibraryCreationLog plcLogger = null)
      {
        m_PLCLogger = plcLogger;
      }

      public void Warning(string msg)
      {
        TryWriteLogfileEntry(msg);
      }

      public void Error(string msg)
      {
        TryWriteLogfileEntry(msg);
        throw new ExportImportException(msg);
      }

      /// <summary>
      /// Both Warning and Error pass through here, so log text never contains "error" in any letter
      /// case, e.g. "Type Error" is logged as "Type e-rror".
      /// </summary>
      private void TryWriteLogfileEntry(string msg, bool forceConsoleWrite = true)
      {
        if (m_PLCLogger == null) return;

        var msgCopyCatErrorRemove = Regex.Replace(msg, "error", "e-rror", RegexOptions.IgnoreCase);
        m_PLCLogger.Log(msgCopyCatErrorRemove, forceConsoleWrite);
      }

      private readonly VELVOTROLibraryCreationLog m_PLCLogger;
    }

    /// <summary>
    /// Detects the target context basing on the core object as given by the library files.
    /// </summary>
    /// <param name="iecplObject">The core object.</param>
    /// <returns>The target context.</returns>
    protected static TargetContext DetectTargetContext(IIECPLObject iecplObject)
    {
      // Data type is the fallback; a non-block object is treated as Plus only when its block type
      // is FunctionBlock.
      var targetContext = TargetContext.Datatype;
      var block = iecplObject as IBlock;

      if (block != null)
        targetContext = TargetContextUtilities.IsClassicTargetContext(block) ?
                                              TargetContext.Classic : TargetContext.Plus;
      else if (PLTypeSystem.BlockClass.FunctionBlock == iecplObject.Blocktype)
        targetContext = TargetContext.Plus;

      return targetContext;
    }

    /// <summary>
    /// Flags that a derived importer sets while parsing; the getters combine them for the sanity
    /// checks, and some flags are write-only from outside.
    /// </summary>
    protected sealed class XmlFileElementContextInfo
    {
      public PLTypeSystem.BlockClass BlockType { private get; set; }
      public bool HasSizesElement { get; set; }
      public bool SeenMemberWithOffsetInfo { private get; set; }
      public bool SeenMemberWithoutOffsetInfo { private get; set; }
      public bool SeenStructMemberWithoutPaddedSize { get; set; }

      public bool AllMembersHaveOffsetsAttached
      {
        get { return !SeenMemberWithoutOffsetInfo; }
      }

      /// <summary>
      /// True only for a mix: at least one member had offsets and at least one did not.
      /// </summary>
      public bool PartialInformation
      {
        get
        {
          return SeenMemberWithoutOffsetInfo && SeenMemberWithOffsetInfo;
        }
      }

      /// <summary>
      /// Database and data type blocks need only complete member offsets; every other block type
      /// also needs the sizes element.
      /// </summary>
      public bool HasFullInformation
      {
        get
        {
          if (BlockType == PLTypeSystem.BlockClass.Database || BlockType == PLTypeSystem.BlockClass.Datatype)
          {
            return (!SeenMemberWithoutOffsetInfo);
          }
          return (HasSizesElement && !SeenMemberWithoutOffsetInfo);
        }
      }

      public string LibVersion { get; set; }
    }

    protected SyslibErrorLogger Logger { get; }
    protected XmlFileElementContextInfo ContextInfo { get; }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected IDeclaration Declaration
    {
      [DebuggerStepThrough]
      get { return m_Declaration; }
    }

    protected string Name
    {
      get
      {
        return RemoveErrorFromName(m_Declaration.Name);
      }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected IStorageManager StorageManager
    {
      [DebuggerStepThrough]
      get { return m_StorageManager; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected IMemberStructuralView MemberView
    {
      [DebuggerStepThrough]
      get { return m_MemberView; }
    }

    /// <summary>
    /// Gets the target context.
    /// </summary>
    /// <returns>The target context.</returns>
    protected TargetContext GetTargetContext() => m_TargetContext;

    /// <summary>
    /// Both arguments are required; a null info log is allowed and only disables logging.
    /// </summary>
    protected LibraryImporterBase(IDeclaration declaration, XmlImportInfo info)
    {
      if (null == declaration)
        throw new ArgumentNullException("declaration");
      if (null == info)
        throw new ArgumentNullException("info");

      m_Declaration = declaration;
      m_StorageManager = declaration.StorageManager;
      m_TargetContext = DetectTargetContext(m_Declaration.BlockLogicObject);
      Logger = new SyslibErrorLogger(info.Log);
      // BlockType is set once here so HasFullInformation can tell which rule applies.
      ContextInfo = new XmlFileElementContextInfo
      {
        BlockType = m_Declaration.BlockType
      };
      m_MemberView = m_Declaration.CreateStructuralView(ViewElements.All);
      m_CommentPartManager = m_StorageManager.CommentPartManager;
    }

    protected bool IsTargetContext(TargetContext target)
    {
      return target == m_TargetContext;
    }

    protected void LogWarning(string format, params object[] args)
    {
      Logger.Warning(string.Format(format, args));
    }

    /// <summary>
    /// Never returns normally, because SyslibErrorLogger.Error always throws ExportImportException
    /// after logging.
    /// </summary>
    protected void LogErrorAndThrow(string format, params object[] args)
    {
      Logger.Error(string.Format(format, args));
    }

    /// <summary>
    /// Matching is case-insensitive and the replacement is literal, so "MyErrorFB" becomes
    /// "Mye-rrorFB".
    /// </summary>
    protected static string RemoveErrorFromName(string name)
    {
      if (name.IndexOf("error", StringComparison.OrdinalIgnoreCase) >= 0)
      {
        name = Regex.Replace(name, "error", "e-rror", RegexOptions.IgnoreCase);
      }

      return name;
    }

    /// <summary>
    /// Offset flags give warnings first; the offsets-valid check then throws before the
    /// multi-instance check, which needs valid offsets.
    /// </summary>
    protected void RunSanityChecks()
    {
      SanityCheckFullInformation();
      SanityCheckSystemBlocks();
      SanityCheckOffsetTimestampsEqual();
      SanityCheckPlusMultiinstancesAlignment();
      SanityCheckWidestMemberOnDatatypes();
    }

    /// <summary>
    /// Takes the largest per-member size over all nested members and compares it with the allowed
    /// set and the widest member bitsize stored in the library info.
    /// </summary>
    private void SanityCheckWidestMemberOnDatatypes()
    {
      if (m_Declaration.BlockTypeFamily != BlockTypeFamily.Datatype)
        return;

      var widestMemberFound = 0U;
      var simpleView = MemberView.CreateStructuralView(ViewElements.None);
      simpleView.SwitchViewElements(ViewElements.AnyMember, false);

      var allMembers = simpleView.RecursiveAll();
      foreach (var p in allMembers)
      {
        uint memberSize;
        var t = p.TypeData;
        // A member typed by another block contributes that block's own widest member instead of
        // its size.
        if (t.Kind == Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind.ExternalBlock)
        {
          var externalTypeBlock = t.GetExternalBlockLogic().BlockInterface;
          memberSize = (uint)externalTypeBlock.BlockMemoryLayout.Datatype.WidestMemberBitSize;
        }
        else
        {
          switch (t.OperandType)
          {
            case PLTypeSystem.TypeClass.String:
              memberSize = s_ClassicAreaPaddingBitsize;
              break;
            case PLTypeSystem.TypeClass.Binary:
              memberSize = 8U;
              break;
            case PLTypeSystem.TypeClass.Real64:
              memberSize = s_ClassicAreaPaddingBitsize;
              break;
            default:
              memberSize = t.ElementBitSize; // do not change to t.BitSize!
              break;
          }
        }

        // Example: members Bool (1), Int (16) and Real64 (counted as 16) give 16, which is
        // allowed.
        if (memberSize > widestMemberFound)
          widestMemberFound = memberSize;
      }

      if (!s_ValidWidestMembers.Contains(widestMemberFound))
        throw new ExportImportException($"found wrong widest member {widestMemberFound} on datatype {Name}");

      var annotatedWidestMember = Declaration.RootPart.Data.LibraryInfo.Datatype.WidestMemberBitsize;
      // Only logs; an annotated 8 against a computed 1, e.g. a type of only Bool members, is
      // accepted silently.
      if (annotatedWidestMember != widestMemberFound &&
          (8U != annotatedWidestMember || 1 != widestMemberFound))
      {
        LogWarning("{0}: Widest member bitsize differs! Calculated: {1}, annotated: {2}",
                   Name, widestMemberFound, annotatedWidestMember);
      }
    }

    private void SanityCheckOffsetTimestampsEqual()
    {
      // Throws rather than warns, so an import with invalid offsets stops here.
      var timestamp = StorageManager.BlockTimestamps;
      if (timestamp.OffsetsValid == false)
        throw new ExportImportException(Name + ": offsets are not valid!");
    }

    private void SanityCheckPlusMultiinstancesAlignment()
    {
      // here we only care about Plus, a classic PLC must not be checked!
      if (!IsTargetContext(TargetContext.Plus))
        return;

      if (m_Declaration.BlockTypeFamily != BlockTypeFamily.FunctionBlock)
        return;

      // These two block names are left out of the alignment check.
      if (Declaration.Name == "TSEND_C" ||
          Declaration.Name == "TRCV_C")
        return;

      if (false == Declaration.HasOffsets)
        throw new InvalidOperationException("this check makes only sense with valid offset data");

      // in this context FBs cannot be within FBs! so look only on statics
      foreach (var item in MemberView.Children.GetBySection(DOLExternal.Section.Static))
      {
        var tData = item.TypeData;
        if (tData.IsMultiInstance)
        {
          var memLayout = item.MemoryLayout.MultiFB;
          if (memLayout == null)
            throw new InvalidOperationException(
              "multiinstance with no multiinstance offsets encountered.");

          // Example: a classic start of 24 bits gives 24 % 16 = 8 and logs a warning; 32 passes.
          if (memLayout.StartOfClassicArea % s_ClassicAreaPaddingBitsize != 0)
            LogWarning("Multiinstance {0}: classic offset {1} is not aligned to {2}-bit boundary",
              item.Name, memLayout.StartOfClassicArea, s_ClassicAreaPaddingBitsize);

          if (memLayout.StartOfVolatileArea % s_VolatileAreaBitAlignment != 0)
            LogWarning("Multiinstance {0}: volatile offset {1} is not aligned to {2}-bit boundary",
              item.Name, memLayout.StartOfVolatileArea, s_VolatileAreaBitAlignment);

          // retain area cannot be in a multiinstance => this code actually never do an alarm
          if (memLayout.StartOfRetainArea % s_RetainAreaBitAlignment != 0)
            LogWarning("Multiinstance {0}: retain offset {1} is not aligned to {2}-bit boundary",
              item.Name, memLayout.StartOfRetainArea, s_RetainAreaBitAlignment);
        }
      }
    }

    private void SanityCheckSystemBlocks()
    {
      // Only NoSymTable blocks are checked, and only with a warning.
      if (PLTypeSystem.BlockClass.NoSymTable == Declaration.BlockType)
      {
        if (!ContextInfo.HasFullInformation)
          LogWarning(Name +
              ": Offset information missing (either an offset or the StructureSizes element.");
      }
    }
    private void SanityCheckFullInformation()
    {
      // System DBs skip all offset and sizes warnings.
      if (m_Declaration.BlockType == PLTypeSystem.BlockClass.SystemDB)
        return;

      // A mixed case logs this and the next warning together, since it also means some member
      // lacked offsets.
      if (ContextInfo.PartialInformation)
        LogWarning(Name + ": Some members did not contain offset info, please specify.");

      if (!ContextInfo.AllMembersHaveOffsetsAttached)
        LogWarning(Name + ": Please annotate offsets on all members!");

      // Data blocks are not asked for the sizes element.
      if (m_Declaration.BlockTypeFamily != BlockTypeFamily.DataBlock 
        && !ContextInfo.HasSizesElement)
        LogWarning(Name + ": Please annotate the StructureSizes/BlockSizes element!");

      if (ContextInfo.SeenStructMemberWithoutPaddedSize)
        LogWarning("A struct must have its padded bitsize annotated.");
    }

    /// <summary>
    /// Reads the culture from the current element and the text from its Text attribute or, failing
    /// that, its content; missing culture throws, empty text is ignored.
    /// </summary>
    protected void ExtractComment(MemberID path, XmlReader xmlReader)
    {
      var cultureName = xmlReader.GetAttribute("CultureName");
      if (string.IsNullOrEmpty(cultureName))
      {
        throw new InvalidOperationException("The culture-name attribute must not be null!");
      }

      var commentText = xmlReader.GetAttribute("Text");
      if (string.IsNullOrEmpty(commentText))
      {
        // ReadString consumes the element content, so the reader no longer stands on the comment's
        // start tag afterwards.
        commentText = xmlReader.ReadString();
      }

      if (string.IsNullOrEmpty(commentText))
        return;

      commentText = commentText.Trim();
      // The CultureInfo constructor throws for an unknown culture name.
      var currentLocal = new CultureInfo(cultureName);

      // The returned text object, when there is one, is marked internal; an en-US comment is also
      // copied into its default text.
      var coreText = m_CommentPartManager.SetComment(path, commentText, currentLocal);
      if (coreText != null)
      {
        if (true != coreText.IsInternal)
          coreText.IsInternal = true;

        if (currentLocal.LCID == s_LcidDefaultCulture)
        {
          // A second en-US comment for the same path throws here instead of overwriting the first.
          if (!string.IsNullOrEmpty(coreText.DefaultText))
          {
            throw new InvalidOperationException("The core-text does already have a default text!");
          }

          coreText.DefaultText = commentText;
          // Stored a second time so the added default text is written back.
          m_CommentPartManager.SetComment(path, coreText);
        }
      }
    }

    /// <summary>
    /// Sets each name/value pair on the given member, or on the declaration when no member is
    /// passed; a null sequence does nothing.
    /// </summary>
    protected void ApplyValues(IEnumerable<KeyValuePair<string, string>> values, IMember item = null)
    {
      if (values == null) return;

      IValuePartManager valueAccess = Declaration.ValueAccess;

      foreach (var nameAndValuePair in values)
      {
        string resultMsg = (item != null ? valueAccess.SetLibraryValue(item, nameAndValuePair.Key, nameAndValuePair.Value)
                              : valueAccess.SetLibraryValue(nameAndValuePair.Key, nameAndValuePair.Value));

        // The message is passed as an argument to "{0}" so braces in it are not read as format
        // items; the first failure throws and earlier pairs are not undone here.
        if (resultMsg.IsNotEmpty())
          LogErrorAndThrow("{0}", resultMsg);
      }
    }
  }
}
