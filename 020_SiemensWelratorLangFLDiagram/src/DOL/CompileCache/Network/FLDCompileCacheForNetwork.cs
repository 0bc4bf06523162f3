#region Using directives
using System;
using NetOwner = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNetOwner;
using NetIntf = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFLDNet;
using IdentManagerIntf = Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnitInternal;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.ReloadIdents;
#endregion
namespace Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network
{
    /// <summary>Implements a cache for network objects</summary>
    internal class FLDCompileCacheForNetwork : CompileCacheBase, IFLDCompileCacheForNetwork
    {
        #region Fields
        /// <summary>The compile unit</summary>
        private readonly IdentManagerIntf m_CompileUnit;
        /// <summary>Cache network object</summary>
        private NetIntf m_Net;
        /// <summary>Flag to indicate whether TryReadXml was called successfully</summary>
        private bool m_TryReadXmlFromCompileUnitResult;
        /// <summary>&quot;Copy&quot; of the m_Rawdata which is read only once</summary>
        /// <remarks>
        /// To read the compile unit raw data is expensive, therefor it is only done once and copied.
        /// </remarks>
        private CoreXmlBlob m_ReadInBlob;
        #endregion
        #region  Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FLDCompileCacheForNetwork" /> class
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <exception cref="System.ArgumentNullException">compileUnit</exception>
        public FLDCompileCacheForNetwork(ICompileUnit compileUnit)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            // The cast assumes every compile unit passed in also implements the internal compile
            // unit interface; any other implementation throws InvalidCastException here rather
            // than later.
            m_CompileUnit = (IdentManagerIntf)compileUnit;
        }
        #endregion
        #region Private methods
        /// <summary>Deletes network object and invokes re-reading XML if network raw data has changed</summary>
        private void PurgeOutdatedNetObject()
        {
            // Only a net built by this cache has a stored blob to compare against; with no net
            // there is nothing to purge.
            if (m_Net != null && m_ReadInBlob != null)
            {
                var rawData = m_CompileUnit.RawData;
                // Any difference between the blob read at build time and the current raw data
                // means the cached net no longer matches its source, so it is dropped and rebuilt
                // on next access.
                if (m_ReadInBlob.CompareTo(rawData) != 0)
                {
                    m_Net = null;
                    m_ReadInBlob = null;
                    // The read result is reset together with the net so a stale success is never
                    // reported for a net that no longer exists.
                    m_TryReadXmlFromCompileUnitResult = false;
                }
            }

            // Runs after the raw-data check so idents are only reloaded on a net that is still
            // current; a net that survived the check may still hold outdated symbols.
            ReloadIdents();
        }

        /// <summary>Re-loads idents</summary>
        private void ReloadIdents()
        {
            if (m_Net != null)
            {
                var reload = new ReloadIdentsInNet(m_Net);
                if (reload.RequiresReload())
                {
                    if (!reload.ReloadIdents())
                    {
                        // If the idents cannot be reloaded the net is discarded, which forces a
                        // fresh build from XML; the stored blob is kept and is overwritten when
                        // that build happens.
                        m_Net = null;
                    }
                }
            }
        }
        #endregion
        #region IFLDCompileCacheForNetwork implementation
        /// <summary>
        /// Get the cached network object if it exists, or create a new one with XML read
        /// </summary>
        /// <returns>The network object (never <c>null</c>)</returns>
        public NetIntf GetOrCreateNetAndReadXML(IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null)
        {
            PurgeOutdatedNetObject();

            if (m_Net == null)
            {
                NetIntf newNet = new Net(m_CompileUnit, ProgrammingLanguage.LAD, feedbackContext, errorLogger);
                // The blob is captured before reading so later comparisons detect changes against
                // exactly the data this net was built from.
                m_ReadInBlob = m_CompileUnit.RawData;
                newNet.Serialization.ReadXmlFromCompileUnit();
                // Set to true only after ReadXmlFromCompileUnit returns; if it throws, no net is
                // cached and the flag keeps its previous value.
                m_Net = newNet;
                m_TryReadXmlFromCompileUnitResult = true;
            }
            else if (m_Net.Dependency.ErrorLogger != errorLogger)
            {
                // A cached net keeps the logger it was built with; the caller's logger replaces it
                // whenever it differs, including when the caller passes null.
                DependencyContainerFactory.SetNewErrorLogger(m_Net.Dependency, errorLogger, feedbackContext);
            }

            return m_Net;
        }

        /// <summary>
        /// Get the cached network object if it exists, or create a new one with XML read.
        /// The network object is copied to a new one to guarantee that it is deep copied.
        /// </summary>
        /// <returns>The network object (never <c>null</c>)</returns>
        public NetIntf GetOrCreateNetAndReadXMLAndCopy(IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null)
        {
            NetIntf copiedNet = null;
            // The copy gets its own dependency container, so loggers and feedback attached to the
            // copy do not affect the cached net.
            var net = GetOrCreateNetAndReadXML(feedbackContext, errorLogger);
            if (net != null)
            {
                copiedNet = net.AccessHelper.CopyToNewNet(
                    DependencyContainer.Create(m_CompileUnit, errorLogger, feedbackContext));
            }
            return copiedNet;
        }

        /// <summary>
        /// Get the cached network object if it exists, or create a new one with XML read
        /// </summary>
        /// <param name="net">The network object if it exists and can be created (<c>null</c> if not)</param>
        /// <param name="feedbackContext">The context to show feedback (warnings etc. and for cancellation)</param>
        /// <param name="errorLogger">A possibly already known error logger</param>
        /// <returns><c>true</c> if the XML could be read</returns>
        public bool TryGetOrCreateNetAndReadXML(out NetIntf net, IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null)
        {
            net = null;
            PurgeOutdatedNetObject();

            if (m_Net == null)
            {
                NetIntf newNet = new Net(m_CompileUnit, ProgrammingLanguage.LAD, feedbackContext, errorLogger);
                // Unlike the non-Try variant, a failed read still caches the net, and the stored
                // flag makes every later call report the same failure until the raw data changes.
                m_TryReadXmlFromCompileUnitResult = newNet.Serialization.TryReadXmlFromCompileUnit().Success;
                m_ReadInBlob = m_CompileUnit.RawData;
                net = m_Net = newNet;
            }
            else
            {
                net = m_Net;
                if (m_Net.Dependency.ErrorLogger != errorLogger)
                {
                    DependencyContainerFactory.SetNewErrorLogger(m_Net.Dependency, errorLogger, feedbackContext);
                }
            }

            // Returns the flag stored with the cached net, so for a reused net this is the result
            // of the original read, not of this call.
            return m_TryReadXmlFromCompileUnitResult;
        }

        /// <summary>
        /// Get the cached network object if it exists, or create a new one with XML read.
        /// The network object is copied to a new one to guarantee that it is deep copied.
        /// </summary>
        /// <param name="net">The network object if it exists and can be created (<c>null</c> if not)</param>
        /// <param name="feedbackContext">The context to show feedback (warnings etc. and for cancellation)</param>
        /// <param name="errorLogger">A possibly already known error logger</param>
        /// <returns><c>true</c> if the XML could be read</returns>
        public bool TryGetOrCreateNetAndReadXMLAndCopy(out NetIntf net, IFeedbackContext feedbackContext = null, IErrorLogger errorLogger = null)
        {
            net = null;
            var result = TryGetOrCreateNetAndReadXML(out var netIntf, feedbackContext, errorLogger);
            // The net returned by the Try variant is never null, so a copy is made even when the
            // read failed; callers must check the returned result.
            if (netIntf != null)
            {
                net = netIntf.AccessHelper.CopyToNewNet(
                    DependencyContainer.Create(m_CompileUnit, errorLogger, feedbackContext));
            }
            return result;
        }
        #endregion
    }
}
