/*
 * Tells whether a given core object belongs to a reference project.
 */
using Siemens.Automation.CommonServices.Projects;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    internal interface IProjectStateProvider
    {
        bool IsFromReferenceProject(ICoreObject coreObject );
    }
}
