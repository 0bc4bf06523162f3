using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInternal;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using DotLib = Siemens.Welrator.Lang.Toolbox.DotLib;
using DOLTypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using DOLBlockHandlingInternal = Siemens.Welrator.Lang.BlockHandling.DOLInternal;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Instruction profile service
    /// </summary>
    public interface IInstructionProfileService
    {
        /// <summary>
        /// Gets the active profile for the indicated program project or offline program resource.
        /// </summary>
        
        ICoreObject ActiveProfile { get; }

        /// <summary>
        /// Defines whether instruction profiling is available or not.
        /// </summary>
        /// 
        bool IsInstructionProfilingAvailable { get; }

        /// <summary>
        /// Creates a new profile and sets it active for the indicated program project or offline program resource.
        /// </summary>

        ICoreObject CreateNewProfile(ICoreObject parent);

        /// <summary>
        /// Checks if the given instruction is enabled by the active profile of the target
        /// </summary>
        /// <param name="versionGuid"></param>
        /// <returns></returns>
        bool IsAllowedInstruction(string versionGuid);

        /// <summary>
        /// Gets the preferred instruction implemenation for the current active profile. Usually all old OBs
        /// are contained in the current profile.
        /// </summary>
        /// <param name="orgPartName"></param>
        /// <param name="versionGuid"></param>
        /// <returns></returns>
        int GetPreferredImplementationNumber(string orgPartName, Guid versionGuid);

        /// <summary>
        /// Gets all unprofiled instructions.
        /// </summary>
        /// <returns></returns>
        IDictionary<string, IInstructionElement> GetAllUnprofiledInstructions();

        /// <summary>
        /// Applies the instruction dictionary to the instruction profile of the object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="instructionDictionary">The instruction dictionary.</param>
        void ApplyInstructionDictionaryToProfile(ICoreObject coreObject,
                                                               IDictionary<string, IInstructionElement> instructionDictionary);

        /// <summary>
        /// Gets the instruction dictionary from the active instruction profile of the given object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IDictionary<string, IInstructionElement> GetInstructionDictionaryFromProfile(ICoreObject coreObject);

        /// <summary>
        /// Gets the active profile instructions.
        /// </summary>
        /// <returns>Dictionary of IInstructionElements. Internal name, InstructionElement</returns>
        IDictionary<string, IInstructionElement> GetActiveInstructionProfiles();
    }
}
