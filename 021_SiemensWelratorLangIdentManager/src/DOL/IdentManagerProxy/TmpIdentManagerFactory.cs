/*
 * Builds the temporary ident manager: it checks the core object for null, reads its working
 * context and wraps both in a new TmpIdentManagerProxy.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

using IIdentManagerExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IIdentManagerExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

using Siemens.Automation.ObjectFrame;

using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentManagerProxy
{
    /// <summary>
    /// Identfactory for temporary use
    /// </summary>
    internal sealed class TmpIdentManagerFactory: AbstractDlc, ITmpIdentManagerFactory
    {

        #region ITmpIdentManagerFactory Members

        /// <summary>
        /// Each call returns a fresh proxy, and nothing is cached in this factory. The working
        /// context is read from coTarget before the proxy is built, after the null check.
        /// </summary>
        IIdentManagerExternal ITmpIdentManagerFactory.CreateInstance(ICoreObject coTarget)
        {
            if (coTarget == null)
            {
                throw new ArgumentNullException("coTarget");
            }

            var workingContext = coTarget.GetWorkingContext();

            return new TmpIdentManagerProxy(coTarget, workingContext);
        }

        #endregion
    }
}
