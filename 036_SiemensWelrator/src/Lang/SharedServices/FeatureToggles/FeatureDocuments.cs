using System;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// <para>Features controlling all features in scope of FSC request 464 (PDC20180) - Documentation Engine.</para>
    /// <para>Filename: FeatureCommon.cs</para>
    /// <para>Introduced for: V16</para>
    /// <para>Removal for: latest V16 maintenance release</para>
    /// <para>Implementation feature control and commenting of whole areas:</para>
    /// <para></para>
    /// <para>if (true == FeatureDocuments.PlcDataExportImportSupport))</para>
    /// <para>    &lt;&lt;&lt;now active code&gt;&gt;&gt;</para>
    /// <para>else</para>
    /// <para>    &lt;&lt;&lt;code when feature is not used&gt;&gt;&gt;</para>
    /// <para>Activation in any of these controls will enable the affected functionality.</para>
    /// <para>This module is located at the common part of ConsistencyUnit PLInternal, since the framework is central for all MDLs of WELRATOR_ST. As a result all MDLs get access to this framework.</para>
    /// <para>As being common/central for any other MDL of WELRATOR_ST this module has to be compiled with the lowest environment version out of all PLC MDLs building this ConsistencyUnit.</para>
    /// <para> This is main reason to create new file, ...NewToV16 suffix was considered as not fitting, since has nothing to do with V16.</para>
    /// </summary>
    public static class FeatureDocuments
    {
        /// <summary>
        /// Introduced with issue Task# 18740: Feature 464 - <br />
        /// Documentation Engine - Make / CrossEdit Program / Update Cross References Data (PDC20180)
        /// Controls import/export for Make and Cross update/ read data (Classical Cross implementation for V16 development)
        /// <br />
        /// False:   XRef implementation does support export, is classical TIA generic implementation and there is no link between items reported in Make/Cross and reports when reporting in TextView
        /// <br />True:    UnificationProject enables correlation between Make(p2p, remaining, work lists) and Cross reports plus reports in TextView. All data of a PLC are reported. 
        /// <br />
        /// <br /> UnificationProject including XRef implementation will be in maintain state starting with V16 FLOC3; starting with V17 development phase the XRef implementation has to be replaced by the unification project.
        /// <br />
        /// <br />AFFECTED BEHAVIOR: Exporting data for UnificationProject
        /// <br />
        /// <br />Reference   : PLC/Docengine-UnfChecklist                   - XRef Control/Enabling documentation page for support and escalation
        /// <br />
        /// <br />FILES AFFECTED:
        /// <br />Welrator.Lang.Documents/RuntimeProjector/PLProjector.cs
        /// <br />Siemens.Welrator.Lang.PLInternal/DocumentService/DocumentService.cs
        /// <br />Siemens.Welrator.Lang.PLInternal/DocumentService/SplDocumentService.cs
        /// <br />Documents/DocumentService/Helper/SiemensWelratorDocumentsDocumentServiceExportHelper.cs
        /// <br />Documents/DocumentService/Helper/SiemensWelratorDocumentsDocumentServiceImportHelper.cs
        /// <br />Documents/DocumentService/Helper/SiemensWelratorDocumentsDocumentServiceReportHelper.cs
        /// <br />Documents/DocumentService/Helper/SiemensWelratorDocumentsDocumentServiceWriteHelper.cs
        /// </summary>
        public static bool IsFeatureEnabled(SubFeatureDocuments subFeature)
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;

            // PlcDataExportImportSupport is the only sub-feature handled; every other value
            // throws.
            switch (subFeature)
            {
                case SubFeatureDocuments.PlcDataExportImportSupport:
                    return featureSet.IsEnabled("Welrator-Lang-DocumentService-PlcDataExportImportSupport");
            }

            throw new InvalidOperationException(string.Format("subFeature {0} not handled!", subFeature));
        }

    }
}
