/*
 * CPU export handler: CanExport reports whether a hardware target can be exported, with its
 * message as MultilingualText rather than MultiLanguageString, and ExportAttributes returns the
 * proxy CPU's attributes as a name-to-value map.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces
{
    internal interface ICpuExportAttributeHandler
    {
        IDictionary<string, object> ExportAttributes(IConfigBase proxyCpu, IHwTarget hardwareTarget);

        bool CanExport(IHwTarget hwTarget, out MultilingualText errorMessage);
    }
}
