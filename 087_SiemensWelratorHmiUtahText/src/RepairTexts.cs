/*
 * Runs as a project repair step: it asks the context for the culture mapping service and, if one
 * is registered, has it map culture tables for the text object type. The conversion flag and info
 * lists are not used, and Chain does nothing.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    public class RepairTexts : IProjectRepairService
    {
        public RepairTexts() { }

        public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
        {
            ICultureMappingService cultureMappingService = context.GetService(typeof(ICultureMappingService)) as ICultureMappingService;

            if (cultureMappingService != null)
                cultureMappingService.MapCultureTables(context, TypeResolver.TextObject);
        }

        public void Chain(IContext context, IList actTypes)
        {
        }
    }
}
