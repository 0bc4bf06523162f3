using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.BlockLogic
{
  /// <summary>
  /// Encapsulates logic for providing up to date IECPL object from CoreObject
  /// </summary>
  internal class IecplObjectProvider : IIecplObjectProvider
  {
    /// <summary>
    /// Constructor for IecplObjectProvider
    /// </summary>
    /// <param name="block">The block to provide</param>
    public IecplObjectProvider(IIECPLObject block)
    {
      m_Block = block ?? throw new ArgumentNullException(nameof(block));
      // The core object is captured at construction, so a reload stays possible after the block
      // loses it.
      m_BlockCoreObject = block.CoreObject ?? throw new ArgumentException("CoreObject of block is null!");
    }

    public IIECPLObject IecplObject
    {
      get
      {
        if (IsReloadRequired())
        {
          m_Block = ReloadBlock();
        }
        return m_Block;
      }
    }

    /// <summary>
    /// Reload block if CoreObject is disconnected
    /// </summary>
    private bool IsReloadRequired()
    {
      // A block whose CoreObject has become null is treated as disconnected and reloaded on the
      // next read.
      return m_Block != null && m_Block.CoreObject == null;
    }

    private IIECPLObject ReloadBlock()
    {
      return m_BlockCoreObject.GetIECPLObject();
    }

    private IIECPLObject m_Block;
    private readonly ICoreObject m_BlockCoreObject;
  }
}
