/*
 * Holds the options that one XML export runs with, taken from the command arguments and the
 * controller configuration. The main constructor reads the file name, server URI, flags and an
 * optional caller-supplied XmlWriter from the arguments, then formats the project version. It also
 * derives compatibility flags from the project version and the controller firmware version. The
 * plcName-only constructor sets just PLCName and leaves every other property at its default.
 * Because the flags read PlcFwVersion, a firmware string that cannot be parsed makes construction
 * throw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.OPC
{
    internal class OPCSettings
    {
        public String FileName { get; private set; }
        public String LocalServerURI { get; private set; }
        public String PLCName { get; private set; }
        public Boolean DefaultTime { get; private set; }
        public Boolean IsProjectVersionCompactibleForDTD { get; private set; }
        public Boolean IsConfigurationCompatibleForEncodingNodeGenericExport { get; private set; }
        public Boolean IsConfigurationCompatibleForRHExport { get; private set; }
        public Boolean IsConfigurationCompactibleForServerMethod { get; private set; }
        public Boolean IsConfigurationCompactibleForNodeSetSchemaV1_04 { get; private set; }
        public String ProjectVersion { get; private set; }


        /// <summary>
        /// Set only when the command carries an XmlWriter argument; null makes the export create
        /// its own file writer.
        /// </summary>
        public XmlWriter XmlWriter { get; private set; } = null;
        public Boolean ExportMultiLangComments { get; private set; }
        public Boolean ShouldExportArrayMembers { get; private set; }
        public CultureInfo DefaultCulture { get; private set; }
        public bool IsConfigurationCompactibleForUnions { get; private set; }

        public OPCSettings(IOPCConfiguration config, ICommand command)
        {
            if (command == null) { throw new ArgumentNullException("command"); }

            if (config == null) { throw new ArgumentNullException("config"); }

            InitializeSettings(config, command);
        }

        public OPCSettings(String plcName)
        {
            PLCName = plcName;
        }

        private void InitializeSettings(IOPCConfiguration config, ICommand command)
        {
            // These are direct casts: a value of another type throws InvalidCastException, while a
            // null value leaves the string null.
            FileName = (String)command.Arguments["XMLFile"];
            LocalServerURI = (String)command.Arguments["LocalServerURI"];
            // Defaults when the argument is null: DefaultTime false, ExportMultiLangComments true,
            // ExportArrayMembers true.
            DefaultTime = command.Arguments["DefaultTime"] != null ? (Boolean)command.Arguments["DefaultTime"] : false;

            PLCName = config.PlcName;
            ExportMultiLangComments = command.Arguments["ExportMultiLangComments"] != null ? (Boolean)command.Arguments["ExportMultiLangComments"] : true;
            ShouldExportArrayMembers = true;

            object shouldExportArrayMemberFlag = command.Arguments["ExportArrayMembers"];
            if (shouldExportArrayMemberFlag != null)
            {
                ShouldExportArrayMembers = (bool)shouldExportArrayMemberFlag;
            }
            // The as cast yields null for any value that is not an XmlWriter, which selects the
            // file export path.
            XmlWriter = command.Arguments["XmlWriter"] as XmlWriter;

            ProjectVersion = OPCProjectVersionProvider.GetProjectVersion(config.ProjectVersion);
            DefaultCulture = config.DefaultCulture;

            // Example: project 15.1 with firmware 2.4 sets only the data type dictionary flag
            // among these. Project 16 with firmware 2.6 instead sets the encoding node, server
            // method, NodeSet 1.04 and union flags; RH export still needs project 19.
            IsProjectVersionCompactibleForDTD = GetConfigurationCompatibilityForDataTypeDictionary(config);
            IsConfigurationCompatibleForEncodingNodeGenericExport = GetConfigurationCompatibilityForEncodingNodeGenericExport(config);
            IsConfigurationCompatibleForRHExport = GetConfigurationCompatibleForRHExport(config);
            IsConfigurationCompactibleForServerMethod = GetConfigurationCompatibilityForServerMethods(config);
            IsConfigurationCompactibleForNodeSetSchemaV1_04 = GetConfigurationCompatibilityForNodeSetSchemaExtension(config);
            IsConfigurationCompactibleForUnions = GetConfigurationCompatibilityForUnions(config);
        }

        private Boolean GetConfigurationCompatibilityForDataTypeDictionary(IOPCConfiguration config)
        {
            // True only for firmware 2.0 to 2.4 with project 15 or later; firmware with any other
            // major version never sets it.
            return (config.ProjectVersion.Major >= 15 && config.PlcFwVersion.Major == 2 && config.PlcFwVersion.Minor < 5);
        }

        private Boolean GetConfigurationCompatibilityForEncodingNodeGenericExport(IOPCConfiguration config)
        {
            // Complements the dictionary flag within firmware 2.x by covering minor 5 and above.
            return (config.ProjectVersion.Major >= 15 && config.PlcFwVersion.Major == 2 && (config.PlcFwVersion.Minor >= 5));
        }

        private Boolean GetConfigurationCompatibleForRHExport(IOPCConfiguration config)
        {
            if (config.ProjectVersion.Major >= 19)
            {
                // Firmware major 3, or 30 to 39 through the integer division, qualifies when the
                // minor is at least 1. For example, 3.1 with project 19 gives true and 3.0 gives
                // false.
                if (config.PlcFwVersion.Major == 3 || (config.PlcFwVersion.Major / 10) == 3)
                {
                    return (config.PlcFwVersion.Minor >= 1);
                }
            }

            return false;
        }

        private Boolean GetConfigurationCompatibilityForServerMethods(IOPCConfiguration config)
        {
            if (config.ProjectVersion.Major < 15)
                return false;

            // Exactly 15.0.0 is excluded, while later 15.x releases pass.
            if ((config.ProjectVersion.Major == 15) && (config.ProjectVersion.Minor == 0) && (config.ProjectVersion.Build == 0))
                return false;

            if ((config.PlcFwVersion.Major == 2) && (config.PlcFwVersion.Minor < 5))
                return false;

            return true;
        }

        private Boolean GetConfigurationCompatibilityForNodeSetSchemaExtension(IOPCConfiguration config)
        {
            // Firmware 2.6 or later, including any major version of 3 or above.
            if (config.PlcFwVersion.Major < 2)
                return false;

            if (config.PlcFwVersion.Major == 2 && config.PlcFwVersion.Minor < 6)
                return false;

            return true;
        }

        private Boolean GetConfigurationCompatibilityForUnions(IOPCConfiguration config)
        {
            // Same threshold shape as the NodeSet check, but at 2.5.
            if (config.PlcFwVersion.Major < 2)
            {
                return false;
            }

            if ((config.PlcFwVersion.Major == 2) && (config.PlcFwVersion.Minor < 5))
            {
                return false;
            }

            return true;
        }
    }
}
