using Siemens.Automation.Basics.DataTypes.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project.MemberProperty;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project
{
    /// <summary>
    /// Organization blocks reuse the function exporter unchanged, except for the per-member export
    /// options chosen below.
    /// </summary>
    internal class OrganizationBlockProjectExporter : FunctionProjectExporter
    {
        public OrganizationBlockProjectExporter(IDeclaration blockDeclaration, XmlExportInfo exportInfo) : base(blockDeclaration, exportInfo)
        {
        }

        /// <summary>
        /// Called for each interface member. Members outside IN_OUT get the default options as they
        /// are.
        /// </summary>
        protected override AldeDorExportOptions GetSimaticExportOptions(IMember member)
        {
            var options = AldeDorExportOptions.Default;
            // Only the in-name option changes for IN_OUT members. The attribute lists are copied
            // from the defaults, so these members export the same attributes as all others.
            if (member.Section == Section.IN_OUT) 
            {
                // If an input / output parameter is written into the AldeDor file, the InName attribute contains the correct name
                // According to OmLib.xml, the InName attribute is informativ only, but in the compiler it is used.
                // But during the migration from TIA15 to TIA15.1, InName includes the section.
                // An XML export/import does not solve that problem.
                // For that reason, InName is exported but ignored during import.

                // In contrast to the parameter name in the dimension expression, the InName is case sensitive and has to match
                // the declaration name exactly so that the CX_ComponentError_ArrayInOut _IndexVariable_MismatchName-dimension check works.
                // This means all are IN_OUT are exported with their declaration name, which is used in the dimension expression
                options = new AldeDorExportOptions(MemberExportOption.ExportInAsDeclared, options.AttributesToExport, options.InformativeAttributes);
            }

            return options;
        }
    }
}
