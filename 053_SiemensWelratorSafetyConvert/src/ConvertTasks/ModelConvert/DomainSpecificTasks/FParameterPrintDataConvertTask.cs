/*
 * Turns each old FParameterPrintData object into one FCalleeParameterPrintDataElement and appends
 * it to the callee list of its linked FBlockInfo. The UsedInstanceData string may pack the called
 * block's name, the instruction and the runtime group together, separated by the two marker
 * strings, and the static helpers split it apart. Values from the expando set take precedence: a
 * non-empty InstructionName or UsedInRuntimegroup4Print is used as is, and the packed string is
 * parsed for that value only when it is null or empty.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Canonical;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Private;
using Siemens.Welrator.FPlus.FEngine.Interface.Model;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Private;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks;

internal class FParameterPrintDataConvertTask : ModelRelocatorBusinessLogicBaseTask
{
    private const string InstructionSeperator = "@@@@@Instruction@@@@@:";
    private const string RuntimegroupSeperator = "@@@@@Runtimegroup@@@@@:";

    protected override ISourceToTargetResolver SourceToTargetResolver => new SourceToTargetRelationResolver(GeneratedCodeHelper.CreateRelationId(6299667));

    protected override Type OldSourceType => typeof(FParameterPrintData);

    protected override Type OldTargetType => typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FBlockInfo);

    protected override void ConvertData(ICoreObject fParameterPrintDataV13, ICoreObject fBlockInfoV14)
    {
        var fParameterPrintData = fParameterPrintDataV13.GetAttributeSet<IFParameterPrintData>();
        var fParameterExpando = fParameterPrintDataV13.GetGenericAttributeSet<IFParameterPrintDataExpando>(true);
        var fBlockPrintData = fBlockInfoV14.GetAttributeSet<IFBlockClassicPrintData>();
        var cpd = new FCalleeParameterPrintDataElement();
        // Several parameter objects can point at the same block info, so the existing list is
        // extended rather than replaced, and a new list is started only when none is stored yet.
        var datas = fBlockPrintData.FCalleeParameterPrintData ?? new ArrayOfFCalleeParameterPrintDataElements();
        cpd.ParameterName = fParameterPrintData.ParameterName;
        cpd.ParameterValue = fParameterPrintData.ParameterValue;
        cpd.ParameterSourceName = fParameterPrintData.ParameterSourceName;
        cpd.TypeKey = fParameterPrintData.TypeKey;
        cpd.UsedInNetworkNumber = fParameterPrintData.UsedInNetworkNumber;
        var usedInstanceData = fParameterPrintData.UsedInstanceData;

        var instructionName = (string) fParameterExpando.GetAttribute("InstructionName");
        var usedInRuntimegroupInPrint = (string) fParameterExpando.GetAttribute("UsedInRuntimegroup4Print");

        cpd.UsedInstanceData = GetNameOfCalledBlock(usedInstanceData, instructionName);
        cpd.InstructionName = GetInstructionName(usedInstanceData, instructionName);
        cpd.UsedInRuntimegroupForPrint = GetUsedInRuntimegroupForPrint(usedInstanceData, usedInRuntimegroupInPrint);
        // Unlike InstructionName, Instruction is always parsed from the packed string, so it is
        // empty when the instruction marker is missing, even if the expando supplied a name.
        cpd.Instruction = GetInstruction(usedInstanceData);

        datas.Add(cpd);
        // Writing the list back stores it when it was newly created above.
        fBlockPrintData.FCalleeParameterPrintData = datas;
    }

    /// <summary>
    /// With a non-empty instructionName, usedInstanceData is returned as is. Otherwise the text before the first marker is
    /// used, e.g. "DB1" from the example above. A string without markers is returned whole.
    /// </summary>
    internal static string GetNameOfCalledBlock(string usedInstanceData, string instructionName)
    {
        if (string.IsNullOrEmpty(instructionName))
        {
            // The instruction marker is searched first, so with both markers present the name ends
            // there. With only the runtime-group marker, "DB1@@@@@Runtimegroup@@@@@:RG1" gives
            // "DB1".
            var seperator = InstructionSeperator;
            var idxSep = usedInstanceData.IndexOf(seperator, StringComparison.Ordinal);
            if (idxSep >= 0)
            {
                return usedInstanceData.Substring(0, idxSep);
            }

            seperator = RuntimegroupSeperator;
            idxSep = usedInstanceData.IndexOf(seperator, StringComparison.Ordinal);
            if (idxSep >= 0)
            {
                return usedInstanceData.Substring(0, idxSep);
            }

            return usedInstanceData;
        }

        return usedInstanceData;
    }

    internal static string GetInstructionName(string usedInstanceData, string instructionName)
    {
        if (string.IsNullOrEmpty(instructionName))
        {
            // For "DB1@@@@@Instruction@@@@@:TON@@@@@Runtimegroup@@@@@:RG1" and an empty name, this
            // returns "TON". The whole string is returned when the instruction marker is missing
            // or nothing follows it.
            var instruction = GetInstruction(usedInstanceData);
            if (string.IsNullOrEmpty( instruction))
            {
                return usedInstanceData;
            }
            return instruction;
        }

        return instructionName;
    }

    internal static string GetInstruction(string usedInstanceData)
    {
        var seperator = InstructionSeperator;
        var idxSep = usedInstanceData.IndexOf(seperator, StringComparison.Ordinal);
        if (idxSep >= 0)
        {
            // This takes everything after the instruction marker, cut at the runtime-group marker
            // if one follows, so "X@@@@@Instruction@@@@@:TON" yields "TON".
            var retVal = usedInstanceData.Substring(idxSep + seperator.Length);
            seperator = RuntimegroupSeperator;
            idxSep = retVal.IndexOf(seperator, StringComparison.Ordinal);
            if (idxSep >= 0)
            {
                retVal = retVal.Substring(0, idxSep);
            }
            return retVal;
        }

        return string.Empty;
    }

    internal static string GetUsedInRuntimegroupForPrint(string usedInstanceData, string runtimegroupName)
    {
        if (!string.IsNullOrEmpty(runtimegroupName))
            return runtimegroupName;
        

        var idxSep = usedInstanceData.IndexOf(RuntimegroupSeperator, StringComparison.Ordinal);
        if (idxSep >= 0)
        {
            // This takes the rest of the string after the marker, so
            // "DB1@@@@@Instruction@@@@@:TON@@@@@Runtimegroup@@@@@:RG1" yields "RG1".
            var runtimegroup = usedInstanceData.Substring(idxSep + RuntimegroupSeperator.Length);
            return runtimegroup;
        }

        return string.Empty;
    }
}
