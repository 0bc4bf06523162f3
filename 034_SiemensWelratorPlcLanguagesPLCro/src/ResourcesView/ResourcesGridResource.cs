using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef.ResourcesView
{
    /// <summary>This class is needed for the domain grid to determie the binary offset location of the given ressource.</summary>
    public class ResourcesGridResource
    {
        /// <summary>
        /// Needs a public parameterless constructor so the domain grid can instantiate it.
        /// </summary>
        public ResourcesGridResource()
        {
        }
    }
}
