/*
 * Finds which system constants of a controller target the program uses, and where they are used.
 * It reads every tag table of the target through the tag service and keeps the constants that the
 * program cross reference reports as used. GetUsingObjects asks the same cross reference for the
 * objects that use one constant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.ProgUnit.CrossReference
{
    /// <summary>
    /// Finds the used system constants of a target through the program's cross reference.
    /// </summary>
    internal class SystemConstantUsageInfo : ISystemConstantUsageInfo
    {
        private readonly IIdentManagerProgramXRef m_ProgramXRef;

        public SystemConstantUsageInfo(IIdentManagerProgramXRef programXRef)
        {
            m_ProgramXRef = programXRef ?? throw new ArgumentNullException(nameof(programXRef));
        }

        public IList<IBLTag> GetUsedSystemConstants(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException(nameof(controllerTarget));
            }
            // The tag service is loaded by name through the target's working context. The cast
            // throws InvalidCastException if the loaded object is not an ISplTagService.
            var tagService = (ISplTagService)controllerTarget.GetWorkingContext().DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
            // The result is built from every tag table's tags that the cross reference reports as
            // used, and ToList runs the whole query once, within this call.
            return tagService.GetAllTagTables(controllerTarget)
                             .SelectMany(tagTable => tagService.GetTags(tagTable, false, false, true))
                             .Where(systemConstant => m_ProgramXRef.PlcConstantHasUsages(systemConstant.GetCoreObject()))
                             .ToList();
        }

        public IEnumerable<ICoreObject> GetUsingObjects(ICoreObject systemConstant)
        {
            if (systemConstant == null)
            {
                throw new ArgumentNullException(nameof(systemConstant));
            }
            // A null answer from the cross reference becomes an empty sequence.
            return m_ProgramXRef.DetermineUsagesOfPlcTagConstant(systemConstant) ?? Enumerable.Empty<ICoreObject>();
        }
    }
}
