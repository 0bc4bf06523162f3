/*
 * Supplies the offline cultures used for a download in two ways. The multi-culture provider
 * returns the list it was given at construction, the same instance on every call. The
 * single-culture provider builds a new one-entry list on each call, holding the current project
 * language of the offline target's context.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    /// <summary>
    /// Provides the offline culture of the TargetProfile (TIA) or the offline model (S7).
    /// </summary>
    internal class TargetOfflineMultiCultureDownloadProvider : IOfflineCultureProvider
    {
        #region construction and destruction

        public TargetOfflineMultiCultureDownloadProvider(ITargetCultureList offlineCultures)
        {
            // A null list is rejected with ArgumentNullException.
            m_OfflineCultures = offlineCultures ?? throw new ArgumentNullException(nameof(offlineCultures));
        }

        #endregion

        #region IXOfflineCultureProvider implementation

        public ITargetCultureList GetOfflineCultures()
        {
            // Callers share this instance, so changes made through it are seen by every later
            // caller.
            return m_OfflineCultures;
        }

        #endregion

        private readonly ITargetCultureList m_OfflineCultures;
    }

    /// <summary>
    /// Provides the offline culture of the offline model (TIA).
    /// </summary>
    internal class TargetOfflineSingleCultureDownloadProvider : IOfflineCultureProvider
    {
        #region construction and destruction

        public TargetOfflineSingleCultureDownloadProvider(ICoreObject offlineTarget)
        {
            // The target is kept so that its context can be read on each call.
            m_OfflineTarget = offlineTarget ?? throw new ArgumentNullException(nameof(offlineTarget));
        }

        #endregion

        #region IXOfflineCultureProvider implementation

        public ITargetCultureList GetOfflineCultures()
        {
            var cultures = TargetCultureList.Create();
            // The language is read at call time, so a change of project language shows up in the
            // next result.
            cultures.Add(CommentUtilities.CurrentProjectLanguage(m_OfflineTarget.Context));
            return cultures;
        }

        #endregion

        private readonly ICoreObject m_OfflineTarget;
    }
}
