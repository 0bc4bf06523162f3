namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.AccessViaTarget.LibTree
{
  /// <summary>
  /// The instruction tree of the libraries of one PLC (<see cref="VelvoTroLibPlcSpecificAccess.CreateInstructionTree"/>),
  /// whose nodes are the <see cref="ILibTreeNode"/>s. Implemented by <see cref="LibInstructionTree"/>.
  /// </summary>
  interface VelvoTroLibInstructionTree
  {
  }
}
