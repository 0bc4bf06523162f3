/*
 * Writes the XML attribute list of each function block member, choosing its behaviour from the
 * dialect given at construction. With all tags in the attribute list, it writes the member entry,
 * then offsets, HMI flags, user flags, user-defined attributes and the setpoint in that order,
 * with offsets, HMI flags and setpoint each gated by a flag in the export options. With only user
 * tags, the work goes to the base exporter.
 */
using System.Diagnostics.CodeAnalysis;

using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Exception;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.Visitor;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using SL = Siemens.Welrator.Lang;


namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
    internal class FunctionBlockOfficialExporter : OfficialExporterBase
    {
        public FunctionBlockOfficialExporter(IDeclaration blockDeclaration, Services.XmlExportImport.XmlExportInfo exportInfo, OfficialXmlDialect dialect)
            : base(blockDeclaration, exportInfo, dialect)
        {
        }

        /// <summary>
        /// adds the member attribute list to the current xmlWriter
        /// </summary>
        protected override void WriteMemberAttributeListCore(IMember member, AldeDorExportOptions exportOptions)
        {
            // Only offsets, HMI flags and initial values are filtered by AttributesToExport; the
            // other writes in this branch always run.
            if (this.Dialect == OfficialXmlDialect.AllTagsInAttributeList)
            {
                this.WriteATMember(member);

                if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.Offset))
                {
                    //Write offsets (PLCOpen INPUT + OUTPUT + INOUT + TEMP attributes)
                    this.WriteOffsets(member);
                }

                if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.HmiVisibile))
                {
                    //Write HMI relevant flags, if exist (PLCOpen INPUT + OUTPUT + INOUT + STAT attributes) 
                    this.WriteHMIFlags(member, exportOptions);
                }

                // User flags and user-defined attributes are written whatever AttributesToExport
                // holds, though the options still reach WriteUserFlags.
                this.WriteUserFlags(member, exportOptions);

                //Write general attributes (PLCOpen ALL attributes)
                this.WriteUserDefinedAttributes(member);

                if (exportOptions.AttributesToExport.HasFlag(AttributeExportOption.InitialValues))
                {
                    // Write the member setpoint
                    this.WriteSetPoint(member, exportOptions);
                }
            }
            else if (this.Dialect == OfficialXmlDialect.OnlyUserTagsInAttributeList)
            {
                // Any dialect other than these two matches neither branch, so the member gets no
                // attributes at all.
                base.WriteMemberAttributeListCore(member, exportOptions);
            }
        }
    }
}
