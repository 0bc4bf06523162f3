/*
 * Chooses the exporter that writes a block declaration's interface, based on the block's type
 * family, its block class and the requested XML dialect. The WelratorIPI dialect rejects
 * organization blocks and function-family blocks at once by returning null. AldeDorExtended picks
 * a project exporter, which is built without a dialect. Other dialects get an official exporter
 * that receives the dialect. Callers must handle a null result, which also comes back for OB and
 * function blocks under any dialect other than AldeDorExtended or Official.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter.Project;
using Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using Siemens.Welrator.PlcLanguages.BlockInterfaceProxy;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.Official.Exporter
{
	internal static class OfficialExporterFactory
	{
		public static BlockInterfaceExporter Create(
			IDeclaration iDeclaration,
			XmlExportInfo exportInfo,
			OfficialXmlDialect dialect = OfficialXmlDialect.Official)
		{
			if (iDeclaration == null)
				throw new ArgumentNullException("iDeclaration");

            // Under the IPI dialect, OB and function blocks have no exporter, so null is returned
            // before the family dispatch runs.
            if (OfficialXmlDialect.WelratorIPI == dialect)
            {
                if (BlockClass.OB == iDeclaration.BlockType)
                    return null;

                if (BlockTypeFamily.Function == iDeclaration.BlockTypeFamily)
                    return null;
            }

			BlockInterfaceExporter exporter = null;

			// Every dialect except AldeDorExtended uses the official exporter for the family,
			// with the dialect passed through.
			if(iDeclaration.BlockTypeFamily == BlockTypeFamily.ArrayDB)
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
					exporter = new ArrayDataBlockProjectExporter(iDeclaration, exportInfo);
				else
					exporter = new ArrayDataBlockOfficialExporter(iDeclaration, exportInfo, dialect);
			}
			else if (iDeclaration.BlockTypeFamily == BlockTypeFamily.UDT)
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
				{
					// A UDT-family declaration whose block class is DB goes to the shared data
					// block project exporter instead of the datatype one.
					if (iDeclaration.BlockType == BlockClass.DB)
					{
						exporter = new SharedDataBlockProjectExporter(iDeclaration, exportInfo);
					}
					else
					{
						exporter = new DataTypeProjectExporter(iDeclaration, exportInfo);
					}
				}
				else
				{
					exporter = new DatatypeOfficialExporter(iDeclaration, exportInfo, dialect);
				}
			}
			else if (iDeclaration.BlockType == BlockClass.OB)
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
					exporter = new OrganizationBlockProjectExporter(iDeclaration, exportInfo);
				else if (OfficialXmlDialect.Official == dialect)
					exporter = new OrganizationBlockOfficialExporter(iDeclaration, exportInfo, dialect);
			}
			else if (iDeclaration.BlockTypeFamily == BlockTypeFamily.Function)
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
					exporter = new FunctionProjectExporter(iDeclaration, exportInfo);
				else if (OfficialXmlDialect.Official == dialect)
					exporter = new FunctionOfficialExporter(iDeclaration, exportInfo, dialect);
			}
			else if (iDeclaration.BlockTypeFamily == BlockTypeFamily.GlobalDB)
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
					exporter = new SharedDataBlockProjectExporter(iDeclaration, exportInfo);
				else
					exporter = new SharedDataBlockOfficialExporter(iDeclaration, exportInfo, dialect);
			}
			else
			{
				if (OfficialXmlDialect.AldeDorExtended == dialect)
				{
					if (iDeclaration.BlockType == BlockClass.DB)
						exporter = new InstanceDataBlockProjectExporter(iDeclaration, exportInfo);
					else
						exporter = new FunctionBlockProjectExporter(iDeclaration, exportInfo);
				}
				else
					exporter = new FunctionBlockOfficialExporter(iDeclaration, exportInfo, dialect);
			}
			return exporter;
		}
	}
}
