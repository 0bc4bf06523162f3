using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.PartUpdate
{
    /// <summary>
    /// Base for part updaters. The net is set once in the constructor and is never null.
    /// </summary>
    internal abstract class PartUpdateBase
    {
        private IFLDNetUpdateNet m_Net;
        #region SubClassHooks

        /* To disable/enable SubClass specifications, the methods here have to be overridden. */

        /// <summary>
        /// Selects the adequate call update configuration from container. Depending on sub class implementation
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        protected abstract ICallUpdateConfiguration GetCallUpdateConfiguration(ICallUpdateConfigurationContainer container);
        #endregion

        #region constructors

        protected PartUpdateBase(IFLDNetUpdateNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }

            m_Net = net;
        }
        #endregion

        #region services

        /// <summary>
        /// Checks actual value of disabled ENO against used libraries and updates if needed. 
        /// </summary>
        /// <param name="part">part whos ENO to update. Any IFLDNetUpdatePart is expected. If passed part is null false will be returned and no update will be done.</param>
        /// <param name="updateMode">Update mode. The check flag has to be true. Sets 
        /// UpdateDisbledENO if the part DisabledENO is incompatible with use libraries.</param>
        /// <returns>
        /// True: Attributes to update are found.
        /// False: All attributes are valid and no update is needed.
        /// </returns>
        protected virtual bool UpdateAttributeDisabledENO(IFLDNetUpdatePart part, TemplateParameterUpdateMode updateMode)
        {
            // Check is required; the value is changed only when UpdateTemplateValue is also true.
            bool mustBeUpdated = false;

            if (updateMode == null)
            {
                throw new ArgumentNullException("updateMode");
            }

            if (!updateMode.Check)
            {
                throw new ArgumentException("The check flag has to be set.", "updateMode");
            }

            // update part is allowed to be null. Is valid for a 3 language call structure, due to the elements of
            // profiles like Call_FB have the same call structure no matter wether they are lad or fup.
            if (part == null)
            {
                return false;
            }

            // disable is active but we havel no permit of the gate    
            if (part.DisableENO && !Net.AccessHelper.IsEnoDeactivationSupported())
            {
                mustBeUpdated = true;
                if (updateMode.UpdateTemplateValue)
                {
                    part.DisableENO = false;
                }
            }

            return mustBeUpdated;
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Both a null container and a null configuration throw, so callers always get a usable
        /// configuration.
        /// </summary>
        protected ICallUpdateConfiguration GetCallUpdateConfiguration(ConfigurationConsumer consumer,
            ICallUpdateConfigurationContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            ICallUpdateConfiguration configuration = container.GetCallUpdateConfiguration(consumer);
            if (configuration == null)
            {
                throw new NetUpdateException("The callupdate can not work without call update configuration object.");
            }
            return configuration;
        }

        // properties
        protected IFLDNetUpdateNet Net
        {
            get { return m_Net; }
        }

        protected IIdentInfo IdentInfo
        {
            get { return Net.IdentInfo; }
        }

        #endregion
    }
}
