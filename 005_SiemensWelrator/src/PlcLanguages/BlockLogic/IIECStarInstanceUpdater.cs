namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

  /// <summary>
  /// Keeps the instance type names of calls to IEC* user function blocks in step with their updated
  /// types. Use IsInstructionToUpdateTheInstanceType first to decide whether a call needs an
  /// update.
  /// </summary>
  public interface IIECStarInstanceUpdater
  {
    /// <summary>
    /// Gets the block.
    /// </summary>
    IBlock Block { get; }

    // Gets the InfoElementTable.
    IEnumerable<IUpdateInfoElement> InfoElementTable { get; }

    /// <summary>
    /// Checks if a call is using an instance to a user function block of IEC*.
    ///  In this case we need an instance reexportation to make sure the instance is consistent with its fb type name.
    /// </summary>
    /// <param name="instanceIdent">the instance ident.</param>
    /// <param name="instructionIdent">the instruction ident.</param>
    /// <param name="netId">the net id that handels the call.</param>
    /// <param name="uId">the uid of the call.</param>
    /// <returns>true if the call has a instance of typ fb user defined typeName is used. false otherwise.</returns>
    bool IsInstructionToUpdateTheInstanceType(IOperand instanceIdent, IInstruction instructionIdent, int netId, int uId);

    // Gets the update info.
    IUpdateInfoElement GetUpdateInfoElementForMultInstTypeName(string typeName);

    /// <summary>
    /// Updated the TypeName of the multipleInstance to the information combined in the instance to update info.
    /// </summary>
    /// <param name="instanceToUpdateInfo">this object contains all information are needed to update the multipleInstance to pass a consistent call to the updated iec* blocks.</param>
    /// <returns>returns true if the update was successful.</returns>
    bool UpdateInstanceFromInstanceUpdateInfo(IInstanceToUpdateInfo instanceToUpdateInfo);

    /// <summary>
    /// Dynamically create a new corresponing instance to update info, and validate the information from the call.
    /// </summary>
    /// <param name="instanceIdentRefId">the instanceIdentRefId.</param>
    /// <param name="instructionIdentRefId">the instructionIdentRefId.</param>
    /// <param name="netId">the net id that handels the call.</param>
    /// <param name="uId">the uid of the call.</param>
    /// <returns>a filled instanceToUpdateInfo</returns>
    IInstanceToUpdateInfo GetNewInstanceToUpdateInfo(int instanceIdentRefId, int instructionIdentRefId, int netId, int uId);
  }
}
