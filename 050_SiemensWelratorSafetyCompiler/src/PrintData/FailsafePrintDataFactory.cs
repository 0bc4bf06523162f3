/*
 * Hands out one print data engine per controller target, loading engines through the working
 * context's DLC manager and caching them in a dictionary keyed by the target object. Each request
 * first tries to unload any cached engine for that target and removes it from the cache only if
 * the unload succeeds. A fresh engine is then loaded whenever no cache entry is left. Building
 * library print data is passed on to the general print data object.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Tia.AccessControl;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Model.Common.Data;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Hwcn.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Classic;
using Dlcs = global::Siemens.Welrator.Safety.Interface.Dlcs;

namespace Siemens.Welrator.Safety.Compiler.PrintData
{
internal class FailsafePrintDataFactory : AbstractDlc, IFailsafePrintDataFactory
{
    /// <summary>
    /// Cache of engines keyed by controller target core object; it holds at most one engine per
    /// target and never stores null.
    /// </summary>
    private readonly Dictionary<ICoreObject, IFailsafePrintDataEngine> m_PrintDatas; 

    private FailsafePrintDataFactory() 
    {
        m_PrintDatas = new Dictionary<ICoreObject, IFailsafePrintDataEngine>();
    }

    #region Implementation of IFailsafePrintDataFactory

    /// <summary>
    /// Create a new Print Data Engine.
    /// </summary>
    /// <param name="controllerTarget"></param>
    /// <returns></returns>
    public IFailsafePrintDataEngine CreatePrintDataEngine(ICoreObject controllerTarget)
    {
        IFailsafePrintDataEngine prEngine = null;
        // If the unload fails, the entry stays cached, so the lookup below finds it and the old
        // engine is returned instead of a new one.
        if (m_PrintDatas.TryGetValue(controllerTarget, out prEngine) && prEngine != null)
        {
            //Process if previous engine has been existing.
            if (WorkingContext.DlcManager.Unload(prEngine))
            {
                m_PrintDatas.Remove(controllerTarget);
            }
        }

        if (!m_PrintDatas.TryGetValue(controllerTarget, out prEngine))
        {
            // The cast yields null if loading fails or returns another type; null is not cached,
            // so the method returns null and the next call tries to load again.
            prEngine = WorkingContext.DlcManager.Load(Dlcs.FailsafePrintDataEngine) as IFailsafePrintDataEngine;
            if (prEngine != null)
            {
                m_PrintDatas[controllerTarget] = prEngine;
            }
        }
        return prEngine;
    }

    /// <summary>
    /// Creates the print data libraries for all used libraries.
    /// </summary>
    /// <param name="failsafePrintDataGeneral"></param>
    /// <param name="blockTable"></param>
    /// <returns></returns>
    public List<IFailsafePrintDataLibrary> CreatePrintDataLibraries(IFailsafePrintDataGeneral failsafePrintDataGeneral, Interface.IFailsafeBlockTable blockTable)
    {
        if (failsafePrintDataGeneral == null)
        {
            throw new ArgumentNullException("failsafePrintDataGeneral");
        }

        // The result is built from library state that the general object keeps, so it can include
        // libraries found in earlier calls.
        return failsafePrintDataGeneral.GetUsedPrintDataLibraries(blockTable);
    }

    #endregion

}
}
