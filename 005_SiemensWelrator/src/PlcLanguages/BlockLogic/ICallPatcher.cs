namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System.Collections.Generic;

  /// <summary>
  /// Works on the calls made to one code block, namely the block given to the factory.
  /// </summary>
  internal interface ICallPatcher
  {
    /// <summary>
    /// Returns a list with all info that is necessary to read in and check the call relevant
    /// calling contexts.
    /// </summary>
    /// <returns>list with all blocks that are called</returns>
    IList<BlockInfo> GetCalledBlocks();

    /// <summary>
    /// Updates all instruction identrefids in blocks, which do the calls in awl code,
    /// that call the codeblockToUpdate. This method updates the parameter sets in the instruction identrefids, the array
    /// positions of parameter sets and global parameter set guids if the block is an FB.
    /// </summary>
    /// <param name="updateInfo">contains all info that is necessary to update the call relevant
    /// calling contexts</param>
    /// <returns>True if everything worked well.</returns>
    bool PatchCall(CallUpdateInfo updateInfo);

    /// <summary>
    /// Calculates the highest language level of all blocks that are calling to the block, the store is called on.
    /// </summary>
    /// <returns> The highest language level of all calling blocks.</returns>
    int GetHighestLanguageLevel();
  }
}
