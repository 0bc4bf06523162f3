using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.ProgramStructureView
{
    /// <summary>This class is needed for the domain grid to determine the binary offset location of the given resource.</summary>
    class ProgramStructureGridResource
    {
        /// <summary>
        /// Parameterless constructor kept so the domain grid can instantiate the type.
        /// </summary>
        public ProgramStructureGridResource()
        {
        }
    }
}
