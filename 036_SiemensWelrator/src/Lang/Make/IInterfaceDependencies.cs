using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// Wrapper class for checking interface dependencies.
/// </summary>
public interface IInterfaceDependencies
{
    /// <summary>
    /// Gets the plcInfo.
    /// </summary>
    VELVOTROInfo PLC { get;}

    /// <summary>
    /// Checks instancedb interface consistency. Only has to called if the changed block is the first, which means the sourcecorreret block!
    /// DataBlocksGlobal specific! Do not use for OBs and FCs!
    /// </summary>
    /// <param name="idb">Idb to check.</param>
    /// <param name="sourceBlock">Sourceblock for check.</param>
    /// <returns>True if everything is OK, otherwise false.</returns>
    bool IsIDBSequenceCorrect(ICoreObject idb, ICoreObject sourceBlock = null);

    /// <summary>
    /// Checks if there are blocks that depend on block, a check if block C depends to block A is not required.
    /// DataBlocksGlobal specific! Do not use for OBs and FCs!
    /// </summary>
    /// <param name="block">Block to check.</param>
    /// <returns>List of ICoreObjects or null.</returns>
    List<ICoreObject> IsSequenceOfDependenciesCorrect(ICoreObject block);

    /// <summary>
    /// Checks a source UDT dependency.
    /// This call is typically done for a InstanceDB containing a changed interface.
    /// Called from the IdentManager!
    /// </summary>
    /// <param name="block">Block to check.</param>
    /// <param name="externalType">UDT to check.</param>
    /// <returns>True if everything is OK, otherwise false.</returns>
    bool IsSequenceCorrect(ICoreObject block, ICoreObject externalType);
    }
