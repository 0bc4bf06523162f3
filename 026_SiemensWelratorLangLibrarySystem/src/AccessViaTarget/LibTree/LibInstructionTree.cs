namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// The instruction tree of one PLC; its section nodes (<see cref="LibTreeSectionNode"/>) belong to it.
  /// </summary>
  internal sealed class LibInstructionTree : VelvoTroLibInstructionTree
  {
  }
}
