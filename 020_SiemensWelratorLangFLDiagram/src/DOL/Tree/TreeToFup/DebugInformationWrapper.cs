/*
 * Lets a tree-to-FUP conversion tell an FLD net's debug-information creator when it begins and
 * ends, but only if that creator supports language conversion inside FBD. The constructor looks up
 * the conversion instance once. TreeToFupBegin and TreeToFupEnd pass each call on to that instance
 * and return its result. Disposal only marks the wrapper as disposed.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.Core;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Common;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Error;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Utilities;

using Siemens.Welrator.Lang.FLDiagram.DOL.Development;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.TreeToFup
{
    /// <summary>
    /// Helper class for debug information handling.
    /// </summary>
    internal sealed class DebugInformationWrapper : IDisposable
    {
        private bool disposed = false;
        private IFLDNet m_Net = null;
        private IDebugInformationLangConvToFup m_DebugInformationLangConvToFup = null;

        public DebugInformationWrapper(IFLDNet net)
        {
            if (net == null)
                throw new ArgumentNullException("net");

            m_Net = net;

            // If the creator does not implement this interface, the conversion field stays null,
            // so the begin and end calls do nothing and report success.
            if (m_Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
            {
                m_DebugInformationLangConvToFup = ((IDebugInformationLangConvInsideFBD) m_Net.DebugUnitInformationCreator).GetLanguageConvertToFupInstance();
            }
        
        }

        private void Dispose(bool disposing)
        {
            // A second Dispose call returns here, leaving the flag unchanged.
            if (disposed)
            {
                return;
            }

            disposed = true;
        }


        public bool TreeToFupBegin()
        {
            // Defaults to true, so a net with no conversion instance does not count as a failure.
            bool result = true;

            if (m_DebugInformationLangConvToFup != null)
            {
                result = m_DebugInformationLangConvToFup.TreeToFupBegin();
            }

            return result;
        }

        public bool TreeToFupEnd()
        {
            bool result = true;

            if (m_DebugInformationLangConvToFup != null)
            {
                result = m_DebugInformationLangConvToFup.TreeToFupEnd();
            }

            return result;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
