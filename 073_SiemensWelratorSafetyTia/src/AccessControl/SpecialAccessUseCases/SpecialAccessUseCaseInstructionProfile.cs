/*
 * Claims a command when any of its command objects is an instruction profile that reports itself
 * relevant for the command id. It then treats every failsafe PLC in that object's project as
 * affected. Command objects become core objects through their IServiceProvider, and objects that
 * do not supply one are skipped. The project lookup asks the common utilities for all S7
 * controller targets in the working context and keeps those the factory can wrap as failsafe CPUs.
 */
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Automation.CommonServices;
using Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Welrator.Safety.Interface.Utilities;

/// <summary>
/// Use case for InstructionProfile commands where Command.CommandObjects are retrieved differently.
/// </summary>
internal class SpecialAccessUseCaseInstructionProfile : SpecialAccessUseCaseBase
{
    /// <summary>
    /// Set once in the constructor and used only by GetAllFailsafePlcsInProject.
    /// </summary>
    protected ICommonUtilities m_CommonUtilities;

    public SpecialAccessUseCaseInstructionProfile(IFailsafeObjectFactory failsafeObjectFactory, IHwcnInfo hwcnInfo, ICommonUtilities commonUtilities) : base(failsafeObjectFactory, hwcnInfo)
	{
        m_CommonUtilities = commonUtilities;
	}

    public override bool IsResponsible(ICommand command)
	{
        // Any stops at the first relevant object, and because the sequence is lazy, later command
        // objects are never converted.
        return GetCommandsCoreObjects(command)
            .Any(t => CheckForInstructionProfileRelevance(t, command.CommandID));
    }

	public override bool TryGetAffectedPlcsFromCommand(ICommand command, out IEnumerable<IFCpu> affectedPlcs)
	{
        // The loop returns on its first pass, so only the first core object decides the project.
        // For example, objects [profile A, block B] give the failsafe PLCs of A's project.
        foreach (var tempCoreObject in GetCommandsCoreObjects(command))
        {
            affectedPlcs = GetAllFailsafePlcsInProject(tempCoreObject);
            // The result is true even when the project has no failsafe PLC and the sequence is
            // empty.
            return true;
        }
        
        // Reached when no command object yields a core object, including when CommandObjects is
        // null.
        affectedPlcs = Enumerable.Empty<IFCpu>();
        return false;
    }

    /// <summary>
    /// This is an iterator, so each enumeration repeats the conversion of the command objects.
    /// </summary>
    private IEnumerable<ICoreObject> GetCommandsCoreObjects(ICommand command)
    {
        if(command.CommandObjects !=null)
        {
            foreach (var obj in command.CommandObjects)
            {
                if (TryGetCoreObjectFromCommandObject(obj, out ICoreObject coreObject))
                {
                    yield return coreObject;
                }
            }
        }
    }

    private bool CheckForInstructionProfileRelevance(ICoreObject coreObject, string commandId)
    {
        // The null and type checks come first, so the factory is only tried on instruction profile
        // data before IsRelevant is asked.
        return coreObject != null &&
        coreObject.IsTypeOf(typeof(InstructionProfileData)) &&
        FailsafeObjectFactory.TryCreate<IInstructionProfile>(coreObject, out var instructionProfile) &&
        instructionProfile.IsRelevant(commandId);
    }

    /// <summary>
    /// Virtual, so a subclass can replace how the project's PLCs are found.
    /// </summary>
    protected virtual IEnumerable<IFCpu> GetAllFailsafePlcsInProject(ICoreObject contextObject)
    {
        IList<IFCpu> failsafePlcsFound = new List<IFCpu>();

        if (contextObject != null)
        {
            // The using block disposes the returned collection once the loop finishes.
            using (ICoreObjectCollection allPLCsInTheContextProject = m_CommonUtilities.GetAllCoreObjectsOfType(S7ControllerTargetData.TypeId, contextObject.GetWorkingContext(), true))
            {
                foreach (ICoreObject core in allPLCsInTheContextProject)
                {
                    // Controllers that the factory cannot wrap as failsafe CPUs are skipped.
                    if (FailsafeObjectFactory.TryCreate(core, out IFCpu fPlc))
                    {
                        failsafePlcsFound.Add(fPlc);
                    }
                }
            }
        }
        // An empty list is returned when contextObject is null.
        return failsafePlcsFound;
    }
}
