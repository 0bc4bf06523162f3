/*
 * Validation rules for IM connections, each implementing IRule with a fixed feedback message id
 * and a Validate check. ImFamilyRule walks from the source and partner objects to their IM port
 * ACFs, then to the owning modules' IM module ACFs, and accepts only matching type groups.
 * InvalidDeviceItemRule accepts a partner whose config object carries an IM port ACF, and
 * PortNotExistRule accepts any non-null partner port. Each rule holds only the objects passed to
 * its constructor.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// This class implements the ImFamilyRule.
    /// </summary>
    internal class ImFamilyRule  : IRule
    {
        private readonly IConfigBase m_Partner;
        private readonly IConfigBase m_Source;

        string IRule.ErrorMessageId
        {
            get
            {
                return "FeedbackMsgOpnsImConnectionNotValidPort";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImFamilyRule"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="partner">The partner.</param>
        internal ImFamilyRule(IConfigBase source, IConfigBase partner)
        {
            m_Source = source;
            m_Partner = partner;
        }

        #region IRule Members

        bool IRule.Validate()
        {
            // The partner is first mapped to its ConfigObject before its IM port ACF is looked up,
            // while the source's IM port ACF is read directly from m_Source; in both cases
            // ImPortOwner gives the module that owns the port.
            IAcfImPort partnerPort = (IAcfImPort)((IConfigObject)((IConfigObject)m_Partner).ConfigObject).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));
            IConfigBase partnerPortOwner = partnerPort.ImPortOwner;
            IAcfImModule source = (IAcfImModule)((IConfigObject)((IAcfImPort)((IConfigObject)m_Source).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort))).ImPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));

            IAcfImModule partner = (IAcfImModule)((IConfigObject)partnerPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImModule));
            
            // A module that does not override ImTypeGroupIdProperty reports ImTypeGroupId.None, so
            // two such modules match and the rule passes, while a None module against one
            // overriding it with another group fails.
            return source.ImTypeGroupIdProperty == partner.ImTypeGroupIdProperty;
        }

        #endregion
    }

    /// <summary>
    /// This class implements the InvalidDeviceItemRule.
    /// </summary>
    internal class InvalidDeviceItemRule : IRule
    {
        private readonly IConfigBase m_PartnerPort;

        string IRule.ErrorMessageId
        {
            get
            {
                return "FeedbackMsgOpnsImConnectionValidPortNotExists";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidDeviceItemRule"/> class.
        /// </summary>
        /// <param name="partnerPort">The partner port.</param>
        internal InvalidDeviceItemRule(IConfigBase partnerPort)
        {
            m_PartnerPort = partnerPort;
        }

        #region IRule Members

        bool IRule.Validate()
        {
            // Validation succeeds only when the partner's ConfigObject has an IM port ACF
            // registered with its ACF manager.
            IConfigBase partnerPortOwner = ((IConfigObject)m_PartnerPort).ConfigObject;
            IAcfImPort partnerPort = (IAcfImPort)((IConfigObject)partnerPortOwner).AcfManager.GetSingleAcfByInterface(typeof(IAcfImPort));          
            return (partnerPort != null);
        }
        #endregion
    }

    /// <summary>
    /// This class implements the PortNotExistRule.
    /// </summary>
    internal class PortNotExistRule : IRule
    {
        IConfigBase m_PartnerPortOwner = null;
        string IRule.ErrorMessageId
        {
            get
            {
                return "FeedbackMsgOpnsImConnectionPartnerPortNotExists";
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PortNotExistRule"/> class.
        /// </summary>
        /// <param name="partnerPort">The partner port.</param>
        internal PortNotExistRule(IConfigBase partnerPort)
        {
            this.m_PartnerPortOwner = partnerPort;
        }

        #region IRule Members

        bool IRule.Validate()
        {
            // Only checks that a partner port was supplied to the constructor; the object itself
            // is not inspected.
            return (this.m_PartnerPortOwner != null);
        }
        #endregion
    }
}
