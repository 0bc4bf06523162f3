/*
 * Project repair step that maps culture tables for UI text objects through the context's culture
 * mapping service. When that service is not available, the repair does nothing, and Chain adds no
 * types.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using System.Collections;
  using Siemens.Welrator.Hmi.Utah.Common.Base;
  using Siemens.Welrator.Hmi.Utah.Common.Services;
  using Siemens.Welrator.Hmi.Utah.Project;

  public class RepairUITexts : IProjectRepairService
  {
    public RepairUITexts()
    {
    }

    public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
    {
      ICultureMappingService mappingService = context.GetService(typeof(ICultureMappingService)) as ICultureMappingService;

      if (mappingService != null)
      {
        mappingService.MapCultureTables(context, TypeResolver.UITextObject);
      }
    }

    public void Chain(IContext context, IList actTypes)
    {
    }
  }
}
