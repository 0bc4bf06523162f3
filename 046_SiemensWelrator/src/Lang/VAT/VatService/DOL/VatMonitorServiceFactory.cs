/*
 * Creates a monitor service for one controller target. It resolves the VAT service through the
 * working context's DLC manager by its DLC id, then hands that service, the target and the working
 * context to a new VatMonitorService.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.VatService;

namespace Siemens.Welrator.Lang.VAT.VatService.DOL
{
  using Siemens.Welrator.Lang.VatService.VatMonitoring;
  using Siemens.Welrator.Lang.VAT.VatService.DOLInternal;

  internal class VatMonitorServiceFactory : IVatMonitorServiceFactory
  {
    private readonly IWorkingContext m_WorkingContext;

    public VatMonitorServiceFactory(IWorkingContext workingContext)
    {
      m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
    }

    public DOLInternal.IVatMonitorService Create(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException(nameof(controllerTarget));
      }

      var serviceId = DlcIds.Iecpl.Debug.VatService;
      // The lookup runs on every Create call; the factory keeps only the working context between
      // calls.
      var vatService = m_WorkingContext.DlcManager.LoadByDlcId<Siemens.Welrator.PlcLanguages.VatService.IVatService>(serviceId);

      return new VatMonitorService(controllerTarget, vatService, m_WorkingContext);
    }
  }
}
