using System.Security;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHowProtection
{
  /// <summary>
  /// Entry points for applying, locking, unlocking and removing know-how protection on F-blocks;
  /// overloads differ by whether a user password is supplied.
  /// </summary>
  public interface IFailsafeKnowHowProtection
  {
    /// <summary>
    /// During a SysLib creation (test whether all plain blocks validates), programmers request to apply KHP to all blocks e.g. FDB
    /// </summary>
    /// <param name="block">Block requested to validate. Only blocks with enabled KHP are allowed even they are not KHP protected</param>
    void SetProtectionDuringCreateSysLib(IIECPLObject block);

    /// <summary>
    /// Used at serialization, to put, together with the des file, to the archive
    /// </summary>
    /// <param name="block">Tha block to be modified for signing</param>
    /// <param name="userPassword">The password given by the User</param>
    void SetKnowHowProtection(IFBlock block, SecureString userPassword);

    /// <summary>
    /// Used on serialization if the block is KHP protected and the user has the password from the FOs
    /// </summary>
    /// <param name="fBlock">Tha block to be modified for signing</param>
    void SetKnowHowProtection(IFBlock fBlock);

    /// <summary>
    /// Used to lock the association of all dependent know how protected objects.
    /// </summary>
    /// <param name="fBlock">The fBlock containing the association to the plain source block always expected as argument</param>
    void LockBlock(IFBlock fBlock);

    /// <summary>
    /// Used to unlock block.
    /// </summary>
    /// <param name="fBlock">The fBlock containing the association to the plain source block always expected as argument</param>
    /// <param name="userPassword">The password given by the User to unlock</param>
    /// <returns>True, if unlock was successful and the licenses are consumed correctly.</returns>
    bool UnlockBlock(IFBlock fBlock, SecureString userPassword);

    /// <summary>
    /// Used to unlock the association of all dependent know how protected objects  if the block has access to the CSConfig
    /// </summary>
    /// <returns>Returns true if the application service is available and execution was successfull</returns>
    bool UnlockBlock(IOfflineBlockBase block);

    /// <summary>
    /// Used to unlock the association of all dependent know how protected objects  if the block has STL or BRIVOBEX Plus know how protection.
    /// </summary>
    /// <param name="fBlock">The fBlock containing the association to where all necessary information on unlocking is gathered</param>
    /// <returns>Returns true if the application service is available and execution was successfull</returns>
    bool UnlockBlock(IFBlock fBlock);

    /// <summary>
    /// Remove the know how protection and the authentication information 
    /// </summary>
    /// <param name="fBlock">The F-block that was modified </param>
    void RemoveKnowHowProtection(IFBlock fBlock, SecureString userPassword);

    /// <summary>
    /// Remove the know how protection and the authentication information 
    /// </summary>
    /// <param name="fBlock">The F-block that was modified</param>
    void RemoveKnowHowProtection(IFBlock fBlock);

    /// <summary>
    /// During a migration of a Distributed Safety program, the compile units of a know-how protected block are protected again
    /// with the password of the migrated blocks.
    /// </summary>
    /// <param name="codeBlock">The migrated know-how protected code block</param>
    void SetProtectionDuringDistributedSafetyMigration(IFCodeBlock codeBlock);
  }
}
