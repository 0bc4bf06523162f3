// Stand-in for the host framework: Siemens.Automation.CommonServices.ClipboardService class ProjectCompatibilityHandler,
// writes the compatibility version of the working context's project into a clipboard data object, so the side
// that pastes can tell whether it can read what was copied.
using System;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Automation.CommonServices.ClipboardService
{
    public class ProjectCompatibilityHandler
    {
        /// <summary>The format under which the data object holds the version.</summary>
        public const string CompatibilityVersionFormat = "Siemens.Automation.ProjectCompatibilityVersion";

        private const string ReleaseManagementServiceId = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";

        private readonly IWorkingContext m_WorkingContext;

        public ProjectCompatibilityHandler(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        /// <summary>
        /// Puts the project's compatibility version into the data object; without a release management service
        /// (no project) nothing is put.
        /// </summary>
        public void SetCompatibilityVersionToDataObject(IDataObject dataObject)
        {
            if (dataObject == null)
            {
                throw new ArgumentNullException(nameof(dataObject));
            }

            var releaseManagementService = m_WorkingContext.DlcManager.Load(ReleaseManagementServiceId, false) as IReleaseManagementService;
            Version version = releaseManagementService?.ProjectCompatibilityVersion;
            if (version != null)
            {
                dataObject.SetData(CompatibilityVersionFormat, version.ToString());
            }
        }
    }
}
