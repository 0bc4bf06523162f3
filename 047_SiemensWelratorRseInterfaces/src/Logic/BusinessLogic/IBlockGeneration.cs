/*
 * Contract that generates blocks from an AWL code string for an RSE instance, given shared DB
 * numbers, settings, a compile log and services.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IBlockGeneration
    {
        bool GenerateBlocks(IRseInstanceData instanceData, string awlCode, System.Collections.Generic.List<int> usedSharedDBNumbers, IRseSettingsProxy rseSettingsproxy, IFeedbackLog compileOutputLog, IServiceProvider serviceProvider);
        bool BLPARSE1103BlockSFCW51doesnotexist();
    }
}
