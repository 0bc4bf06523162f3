/*
 * Answers the compiler's block and constant lookups for one controller. It delegates to the block
 * service's legacy lookup, to object queries on the controller target, to the tag service and to
 * the VELVOTROInfo block enumeration. Every lookup uses the controller target as context, so
 * results span the whole controller. The debugger display and proxy read counts and lists built
 * fresh from the same sources on each access.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.Blocks.DOL
{
  /// <summary>
  /// Implementation of the symbol lookup for the Compiler.
  /// </summary>
  [DebuggerDisplay("{DebuggerDisplay(),nq}")]
  [DebuggerTypeProxy(typeof(BlockLookupView))]
  internal sealed class BlockLookup : IBlockLookup
  {
    private readonly VELVOTROInfo m_Plc;
    /// <summary>
    /// Obtained once at construction and cast to IBlockLookupLegacy for name lookups.
    /// </summary>
    private readonly IBlockService m_BlockService;

    private ICoreObject Target => m_Plc.ControllerTarget;

    public BlockLookup(VELVOTROInfo plc)
    {
      if (plc == null)
        throw new ArgumentNullException(nameof(plc));

      m_Plc = plc;
      m_BlockService = plc.Services.Get<IBlockService>();
    }

    /// <inheritdoc />
    IIECPLObject IBlockLookup.FindBlockByName(ISwUnit unit, string name, BlockClass ofClass)
    {
      // A null or empty name returns null without any service call.
      if (name.IsNullOrEmpty())
      {
        return null;
      }

      var controller = Target;
      var block = ((IBlockLookupLegacy)m_BlockService).FindBlockByName(controller, ofClass, name);
      // The found core object is wrapped as an IIECPLObject for the compiler.
      return IecplUtilities.GetIECPLObject(block);
    }

    /// <inheritdoc />
    List<IBlockBase> IBlockLookup.FindBlocksByLanguage(ProgrammingLanguage language)
    {
      // Languages of data blocks, tags, system data and library objects are rejected, so the query
      // below runs only for code block languages.
      switch (language)
      {
        case ProgrammingLanguage.DB:
        case ProgrammingLanguage.PLCTAG:
        case ProgrammingLanguage.SDB:
        case ProgrammingLanguage.LIB_BLOCK:
        case ProgrammingLanguage.LIB_TYPE:
          throw new ArgumentException(language + @" is not supported. Only languages for CodeBlocks");
      }

      // Narrows the controller target's block selection with a WHERE clause on BlockLanguage; the
      // language is bound as the $lang parameter instead of being pasted into the text.
      var lang = Target.SelectBlocks() + " WHERE block.IGeneralBlockSourceData.BlockLanguage = $lang";
      var queryExpression = Target.Context.CreateQuery(lang);
      queryExpression.Parameters["lang"].Value = language;
      // Results are wrapped and filtered to IBlockBase, so any result that is not a block is
      // dropped.
      return Target.RunQuery(queryExpression).ToIECPLObject().OfType<IBlockBase>().ToList();
    }

    /// <inheritdoc />
    List<IIECPLObject> IBlockLookup.FindBlocksByAddress(BlockClass blockType, int number)
    {
      // Every block of the controller with this type and number; more than one means their numbers conflict.
      return EnumerateBlocks<IIECPLObject>().Where(block => block.Blocktype == blockType && block.Number == number).ToList();
    }

    /// <inheritdoc />
    List<IIECPLObject> IBlockLookup.FindBlocksByAddress(BlockClass blockType)
    {
      // Unlike the overload above, ignores the number and returns every block of the class, or an
      // empty list when there is none.
      return EnumerateBlocks<IIECPLObject>().Where(block => block.Blocktype == blockType).ToList();
    }

    /// <inheritdoc />
    public IBLTag FindGlobalConstantByName(string name)
    {
      //Replacing any occurances of quotes since there can be any kinds of quotes present in the symbolname.
      name = name.RemoveDoubleQuotes();

      // Searches the root tags of the constant tag object type among the software objects linked
      // to the controller target, using the name after quote removal.
      return m_Plc.Services.Get<ITagService>().FindRootTagByName(
        name, 
        Target, 
        Target.Context.Meta.GetObjectType(SimaticConstantTagData.TypeId), 
        BaseTargetData.SWObjectsBelongingToMe, 
        true);
    }

    /// <inheritdoc />
    public IEnumerable<T> EnumerateBlocks<T>() where T: IIECPLObject
    {
      // The class-filtered lookups above and the debugger view both enumerate through here, so
      // they see the same block set.
      return m_Plc.EnumerateBlocks<T>(false);
    }

    [ExcludeFromCodeCoverage]
    [SuppressMessage("Microsoft.PerformanceWarnings", "CA1822:MarkMembersAsStatic", Justification = "Referenced by Debugger through DebuggerDisplayProxy")]
    public string DebuggerDisplay()
    {
      // Produces text such as "PLC_1:  codeBlocks=3 DB=2", with two spaces after the colon because
      // each label starts with a space; a kind with no objects is omitted.
      var sb = new StringBuilder(m_Plc.Name);
      sb.Append(": ");

      AppendCount(sb, " codeBlocks=", CodeBlockData.TypeId);
      AppendCount(sb, " DB=", DataBlockData.TypeId);
      AppendCount(sb, " UDT=", UserTypeData.TypeId);

      return sb.ToString();
    }

    private void AppendCount(StringBuilder sb, string text, TypeId typeId)
    {
      var controller = m_Plc.ControllerTarget;
      var meta = controller.Context.Meta;
      // The shallow link query counts only objects of that one type linked directly to the
      // controller target; the result is disposed after counting, and a null or empty result
      // appends nothing.
      using (var objects = controller.TryGetLinkedObjects(BaseTargetData.SWObjectsBelongingToMe, new[] {
          meta.GetObjectType(typeId)},
        GetLinkedObjectsFlags.Shallow))
      {
        if (objects != null && objects.Count != 0)
        {
          sb.Append(text).Append(objects.Count);
        }
      }
    }

    [ExcludeFromCodeCoverage]
    // ReSharper disable once InconsistentNaming
    internal sealed class BlockLookupView
    {
      private readonly BlockLookup m_Lookup;

      public BlockLookupView(BlockLookup lookup)
      {
        m_Lookup = lookup;
      }

      /// <summary>
      /// Each property enumerates again whenever the debugger reads it.
      /// </summary>
      public List<ICodeBlock> CodeBlocks => m_Lookup.EnumerateBlocks<ICodeBlock>().ToList();
      public List<IDataBlock> DataBlocks => m_Lookup.EnumerateBlocks<IDataBlock>().ToList();
      public List<IUserDataType> UDTs => m_Lookup.EnumerateBlocks<IUserDataType>().ToList();
    }
  }
}
