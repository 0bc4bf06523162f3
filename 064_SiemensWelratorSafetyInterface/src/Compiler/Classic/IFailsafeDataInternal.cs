/*
 * Declares internal F-CPU data access: setting the overall signature with a bool result, runtime
 * group communication destinations, online module info by CPU as an int-keyed dictionary, and
 * runtime group usage of blocks, read as a string per block and added as a block info with a
 * runtime group id.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.Compiler.Classic;

public interface IFailsafeDataInternal
{
    bool SetOverallSignature(IFCpu controllerTarget, int value);
    [Obsolete("Use FProgramSettings.LocalDataLength instead.")]
    void SetLocaldataLength(IFailsafeInfo failsafeInfo, int value);
    [Obsolete("Use FProgramSettings.LocalDataLength instead.")]
    int GetLocaldataLength(IFailsafeInfo failsafeInfo);
    IEnumerable<IFRuntimegroup> GetRuntimegroupCommunicationDestination(IFRuntimegroupCommunication rtgComm);
    void AddOnlineModuleInfo(IFModule moduleInfo);
    string BlockUsedInRuntimegroups(IOfflineBlockBase block);
    void AddBlockUsedInRuntimegroups(IFailsafeBlockInfo blockInfo, string rtgId);
    Dictionary<int, IFModule> GetModuleInfoDictionary(IFCpu controllerTarget);
}
