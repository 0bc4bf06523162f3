/*
 * Holds the block class, block number, offset, display text and call or return kind of one call
 * stack entry, fixed at construction and read only through ICallStackItem.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
  internal class CallStackItem : ICallStackItem
  {
    private readonly BlockClass m_BlockType;
    private readonly int m_BlockNumber;
    private readonly int m_Offset;
    private readonly string m_Text;
    private readonly CallStackItemType m_ItemType;

    /// <summary>
    /// Stores the values as given with no checks, so text may be null and numbers may be negative.
    /// </summary>
    public CallStackItem(
      BlockClass blockType,
      int blockNumber,
      int offset,
      string text,
      CallStackItemType itemType)
    {
      this.m_BlockType = blockType;
      this.m_BlockNumber = blockNumber;
      this.m_Offset = offset;
      this.m_Text = text;
      this.m_ItemType = itemType;
    }

    /// <summary>
    /// The properties are explicit interface implementations, so callers must hold an
    /// ICallStackItem reference to read them.
    /// </summary>
    string ICallStackItem.Text
    {
      get
      {
        return this.m_Text;
      }
    }

    BlockClass ICallStackItem.BlockType
    {
      get
      {
        return this.m_BlockType;
      }
    }

    int ICallStackItem.BlockNumber
    {
      get
      {
        return this.m_BlockNumber;
      }
    }

    int ICallStackItem.Offset
    {
      get
      {
        return this.m_Offset;
      }
    }

    CallStackItemType ICallStackItem.ItemType
    {
      get
      {
        return this.m_ItemType;
      }
    }
  }
}
