/*
 * Wraps a PLC block core object and exposes its name, number, type, language, library origin and
 * symbolic-access setting by forwarding to the block logic object. Every member reaches that
 * object through Block. Block asks the core object's business logic connector for the block
 * service and casts the result to T. Only the block type is cached. Several members first call the
 * base class's CheckForIsValid or CheckForDisposed. The IECPL facade passed to the constructor is
 * used only for the extended name.
 */
using System;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.Extensions;
using ProgrammingLanguage = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
  [System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
  internal class CommonBlockBase<T> : FailsafeObjectBase, ICommonBlockBase, IHasIecplBlock where T : class, IBlock
  {
    /// <summary>
    /// Cache for block type. Block type does not change at runtime.
    /// </summary>
    private BlockClass? m_BlockType;
    private readonly IIecplInfoPublicFacade m_IecplFacade;

    protected CommonBlockBase(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IIecplInfoPublicFacade iecplFacade)
      : base(coreObject, failsafeObjectFactory)
    {
      m_IecplFacade = iecplFacade ?? throw new ArgumentNullException(nameof(iecplFacade));
    }

    /// <summary>
    /// Resolved anew on every access, so each member below does a business logic lookup and two
    /// casts. GetIecplBlock throws InvalidOperationException if any of these steps fails.
    /// </summary>
    public T Block => GetIecplBlock();

    #region ICommonBlockBase

    public string BlockName
    {
      get
      {
        CheckForDisposed();
        return Block.Name;
      }
    }

    public void SetEntityName(string entityName)
    {
      CheckForDisposed();
      // Null and empty names are rejected before they reach the block; a whitespace-only name
      // passes this check.
      if (string.IsNullOrEmpty(entityName))
      {
        throw new ArgumentOutOfRangeException(nameof(entityName));
      }
      Block.SetEntityName(entityName);
    }

    public int BlockNumber
    {
      get
      {
        CheckForIsValid();
        return Block.Number;
      }

      set
      {
        CheckForIsValid();
        Block.SetNumber(value);
      }
    }

    public BlockClass BlockType
    {
      get
      {
        // Only the first read checks validity and queries the block. Later reads return the cached
        // value without checking validity again.
        if (m_BlockType == null)
        {
          CheckForIsValid();
          m_BlockType = Block.Blocktype;
        }

        return m_BlockType.Value;
      }
    }

    public ProgrammingLanguage Language
    {
      get
      {
        CheckForIsValid();
        return Block.Language;
      }
    }

    public bool IsPlusBlock
    {
      get
      {
        CheckForIsValid();
        // A block counts as a plus block whenever its target context is not classic.
        return !TargetContextUtilities.IsClassicTargetContext(Block);
      }
    }

    /// <summary>
    /// Gets the original part name of this block. I.e. the block was instantiated from an library template then the
    /// partname property in block will express that origin. Non-symbolic part of the blocks name can be identical
    /// but the part name will not.
    /// </summary>
    public string OriginalPartName
    {
      get
      {
        // Library info on the block takes precedence, and a data block's source library info is
        // the fallback. An empty string means neither is set.
        if (Block.PlcLibraryInfo != null)
        {
          return Block.PlcLibraryInfo.PartName;
        }

        if (Block is IDataBlock dataBlock && dataBlock.SourceLibraryInfo != null)
        {
          return dataBlock.SourceLibraryInfo.PartName;
        }

        return string.Empty;
      }
    }

    public bool OnlySymbolicAccess
    {
      get => Block.OnlySymbolicAccess;

      set
      {
        // Only plus code blocks and plus data blocks accept a new value; any other block leads to
        // InvalidOperationException.
        if (Block is IPlusCodeBlock codeBlock)
        {
          codeBlock.OnlySymbolicAccess = value;
          return;
        }

        if (Block is IPlusDataBlock dataBlock)
        {
          dataBlock.OnlySymbolicAccess = value;
          return;
        }

        throw new InvalidOperationException($"Can not set {nameof(OnlySymbolicAccess)}. The block must be a plus block.");
      }
    }

    public IGenericAttributeSet ExpandoInformationData => CoreObject.GetGenericAttributeSet<IExpandoInformationData>();

    public MultiLanguageString GetExtendedName()
    {
      return (MultiLanguageString)m_IecplFacade.GetExtendedName(Block);
    }

    public void UpgradeBlockIfRequired()
    {
      var upgradeService = Block.GetLanguageService<PlcLanguages.BlockLogic.Support_interfaces.IDelayedProjectUpgrade>();
      // A block whose language offers no delayed upgrade service is left unchanged.
      upgradeService?.UpgradeBlockIfRequired(Block);
    }

    #endregion // ICommonBlockBase

    public T1 ExtractEncapsulatedBlock<T1>() where T1 : class, IBlock
    {
      // Unlike Block, which is fixed to T, this lets a caller ask at call time for any block
      // interface. It throws InvalidOperationException when the block does not implement that
      // interface.
      if (Block is T1 retBlock)
      {
        return retBlock;
      }
      throw new InvalidOperationException($"Cannot get type {typeof(T1).Name} from block {Name}.");
    }

    #region IHasIecplBlock
    IBlock IHasIecplBlock.Block
    {
      get
      {
        CheckForDisposed();
        return Block;
      }
    }

    #endregion // IHasIecplBlock

    private T GetIecplBlock()
    {
      // The result must implement IBlock and then T. Each mismatch gets its own message naming the
      // core object id and the expected type.
      Object bo = GetBusinessLogicConnector().GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
      IBlock retBlock = bo as IBlock;
      if (retBlock == null)
      {
        throw new InvalidOperationException(string.Format("BL object of block {0} is not of type {1}.", CoreObject.Id, typeof(IBlock)));
      }

      T retval = retBlock as T;
      if (retval == null)
      {
        throw new InvalidOperationException(string.Format("BL object of block {0} is not of type {1}.", CoreObject.Id, typeof(T)));
      }

      return retval;
    }

    private IBusinessLogicConnector GetBusinessLogicConnector()
    {
      IBusinessLogicConnector retVal = CoreObject as IBusinessLogicConnector;
      if (retVal == null)
      {
        throw new InvalidOperationException(string.Format("Cannot get IBusinessLogicConnector from core object {0}.", CoreObject.Id));
      }

      return retVal;
    }
    #region DebugString

    protected override string DebugString()
    {
      var sb = new StringBuilder();
      sb.Append(GetType().GetCompactName());
      sb.Append(" Name=" + Name);
      sb.Append(" T=" + typeof(T).Name);
      sb.Append($" OID={Id}");

      sb.Append($" Valid={IsValid}");
      return sb.ToString();
    }

    #endregion
  }
}
