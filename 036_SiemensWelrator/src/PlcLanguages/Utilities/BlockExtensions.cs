/*
 * Tells whether a block also implements the online-block interface.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
  public static class BlockExtensions
  {
    public static bool IsOnlineBlock(this IBlock block) => block is IOnlineBlock;
  }
}
