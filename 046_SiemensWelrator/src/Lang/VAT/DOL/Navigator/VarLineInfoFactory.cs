/*
 * Builds the navigator's line-info objects for a watch table. The public ReadLines gathers shared
 * context once: whether the target is a classic PLC, the debug device for the storage's controller
 * target, and the context's default language. The private overload then wraps each stored var line
 * in a VarLineInfo that shares that context. The result is an eagerly filled list with one entry
 * per stored line, in storage order; an empty storage gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;

namespace Siemens.Welrator.Lang.VAT.DOL.Navigator
{
  internal class VarLineInfoFactory : IVarLineInfoFactory
  {
    private readonly ICoreObject m_watchTable;
    private readonly Siemens.Welrator.PlcLanguages.VatService.IVatService m_vatService;

    public VarLineInfoFactory(Automation.ObjectFrame.ICoreObject watchTable, Siemens.Welrator.PlcLanguages.VatService.IVatService vatService)
    {
      m_watchTable = watchTable ?? throw new ArgumentNullException(nameof(watchTable));
      m_vatService = vatService ?? throw new ArgumentNullException(nameof(vatService));
    }

    public IEnumerable<ILineInfo> ReadLines(IVarTableStorage storage, IIdentManager identManager)
    {
      if (storage == null)
      {
        throw new ArgumentNullException(nameof(storage));
      }

      if (identManager == null)
      {
        throw new ArgumentNullException(nameof(identManager));
      }

      var targetInfo = IecplUtilities.GetTargetInfo(m_watchTable);

      // The device comes from the VAT service, looked up by the storage's controller target rather
      // than by the watch table itself.
      var debugDevice = m_vatService.GetVatDevice(storage.ControllerTarget).Device;

      return this.ReadLines(identManager, debugDevice, targetInfo.IsClassicPLC, m_watchTable.Context.DefaultLanguage, storage);
    }

    private IEnumerable<ILineInfo> ReadLines(IIdentManager identManager, IDebugDevice debugDevice, bool isClassicPlc, CultureInfo defaultLanguage, IVarTableStorage storage)
    {
      var lineStorages = storage.GetVarLineCollectionStorage();

      var resultList = new List<ILineInfo>();
      for (int i = 0; i < lineStorages.Count; i++)
      {
        // VatValidator.IsValid is passed as a delegate, so validation happens inside each
        // VarLineInfo rather than here.
        resultList.Add(new VarLineInfo(identManager, debugDevice, isClassicPlc, defaultLanguage, lineStorages[i], VatValidator.IsValid));
      }

      return resultList;
    }
  }
}
