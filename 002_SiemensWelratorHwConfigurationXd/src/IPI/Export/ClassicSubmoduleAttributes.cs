using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IPI;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    /// <summary>
    /// Some methods for converting a WELRATOR PLC constructed out of classic objects to an IPI project
    /// </summary>
    static internal class ClassicSubmoduleAttributes
    {
        /// <summary>
        /// Creates node data from a parent submodule, like for example Cpu1516 ==> Cpu1516-Submodule.
        /// </summary>
        /// <param name="parentData">The parent submodule data</param>
        /// <param name="parentModuleName">The parent module's name in its dictionary</param>
        /// <returns>the Submodule data</returns>
        static internal IIpiHwcnNodeAttributes FillSubmoduleData(IIpiHwcnNodeAttributes parentData, string parentModuleName)
        {
            // The copy is shallow: keys are copied, but value objects are shared with the parent.
            IIpiHwcnNodeAttributes moduleAttributes = new HwcnNodeAttributes();
            foreach (KeyValuePair<string, object> valuePair in parentData.Attributes)
            {
                moduleAttributes.Attributes.Add(valuePair.Key, valuePair.Value);
            }

            // The submodule always sits at position 0, whatever the parent's position was.
            moduleAttributes.Attributes["PositionNumber"] = 0;
            // The parent must carry a Subtype entry, or this lookup fails.
            moduleAttributes.Attributes["Subtype"] = ClassicExporterUtilities.GetSubModulesSubtype(parentData.Attributes["Subtype"].ToString(), false);
            // Added rather than assigned, so a parent that already holds ParentModuleName is
            // rejected.
            moduleAttributes.Attributes.Add("ParentModuleName", parentModuleName);

            return moduleAttributes;
        }

    }
}
