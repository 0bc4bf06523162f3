using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  /// <summary>
  /// Class that defines a filter condition used in filtering data blocks
  /// </summary>
  internal class DataBlockFilterCondition
  {
    /// <summary>
    /// Each default is the "ignore" value that ValidateCondition checks for, so a new condition
    /// filters by data block type only until a source criterion is set.
    /// </summary>
    internal DataBlockFilterCondition(DatablockType type, bool requiresGoInside)
    {
      Type = type;
      SourceType = BlockClass.Invalid;
      SourceTypeName = null;
      // -1 means "no number criterion"; AddFilterCondition only stores numbers greater than zero.
      SourceBlockNumber = -1;
      RequiresGoInside = requiresGoInside;
    }

    /// <summary>
    /// Type of the data block
    /// </summary>
    public DatablockType Type { get; }

    /// <summary>
    /// Name of the source block from which the DB is instantiated (DB type) that this filter uses.
    /// </summary>
    public string SourceTypeName { get; set; }

    /// <summary>
    /// Type of the source block from which the DB is instantiated (DB type) that this filter uses.
    /// </summary>
    public BlockClass SourceType { get; set; }

    /// <summary>
    /// Number of the source block from which the DB is instantiated (DB type) that this filter uses.
    /// </summary>
    public int SourceBlockNumber { get; set; }

    /// <summary>
    /// Indicates if declarations of the data block should not be shown
    /// </summary>
    public bool RequiresGoInside { get; }
  }
}
