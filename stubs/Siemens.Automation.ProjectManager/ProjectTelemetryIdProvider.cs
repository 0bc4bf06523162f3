// Stands in for the host framework's project manager as far as the telemetry id goes: the host sets
// the open project, and its id is a GUID made from the project's full path, so a project keeps its
// id from run to run and the id tells nothing of the path.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Siemens.Automation.Basics;

namespace Siemens.Automation.ProjectManager
{
    [DlcServiceId("Siemens.Automation.ProjectManager.ProjectTelemetryIdProvider")]
    public sealed class ProjectTelemetryIdProvider : IProjectTelemetryIdProvider
    {
        /// <summary>The path of the open project, or null.</summary>
        public string ProjectPath { get; set; }

        public string ProjectId
        {
            get
            {
                if (ProjectPath == null)
                {
                    return null;
                }
                using (SHA256 sha = SHA256.Create())
                {
                    byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(ProjectPath)));
                    return new Guid(hash.Take(16).ToArray()).ToString("D");
                }
            }
        }
    }
}
