/*
 * Formats a project compatibility version as a display string: Major.Minor, then " SPn" when Build
 * is positive and " Updn" when Revision is positive.
 */
using System;
using System.Text;

namespace Siemens.Welrator.OPC
{
    internal class OPCProjectVersionProvider
    {
        private const char c_VersionSeparator = '.';
        private const char c_WhiteSpace = ' ';
        private const string c_ServicePack = "SP";
        private const string c_Update = "Upd";

        public static string GetProjectVersion( Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            var versionBuilder = new StringBuilder();
            versionBuilder.Append(version.Major);
            versionBuilder.Append(c_VersionSeparator);
            versionBuilder.Append(version.Minor);

            if (version.Build > 0)
            {
                versionBuilder.Append(c_WhiteSpace);
                versionBuilder.Append(c_ServicePack);
                versionBuilder.Append(version.Build);
            }
            if (version.Revision > 0)
            {
                versionBuilder.Append(c_WhiteSpace);
                versionBuilder.Append(c_Update);
                versionBuilder.Append(version.Revision);
            }

            return versionBuilder.ToString();
        }
    }
}
