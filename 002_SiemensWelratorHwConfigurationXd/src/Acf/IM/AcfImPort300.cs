using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Im
{
    /// <summary>
    /// IM port ACF whose ports are always connected automatically.
    /// </summary>
    [Siemens.Welrator.HwConfiguration.Basics.Acf.AcfAttribute("AcfImPort300", 1, 0, 0, 0)]
    public class AcfImPort300 : AcfImPort
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfImPort300"/> type.
        /// </summary>
        /// <param name="acfInfo">Infos about the ACF type.</param>
        public AcfImPort300(IAcfInfo acfInfo):base(acfInfo)
        {
        }

        /// <summary>
        /// Initializes the ACFs instance.
        /// </summary>
        /// <param name="mgr">The ACF manager this ACF instance is assigned to.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            if (mgr != null)
            {
                //additional attributes
                IAttributeAccess attributeAccess = mgr.ConfigObject.AttributeAccess;
                // The auto-connect attribute is added only outside online mode; there
                // DisconnectImPort's check falls back to its default of true.
                if ((mgr.ConfigObject.OperationalMode & OperationalModes.Online) == 0)
                {
                    attributeAccess.AddAnyAttribute<bool>("IsImAutoConnect", IsAutoConnectRequired, null);
                }
            }
        }

        public override bool ConnectToImPort(IConfigBase partner, bool checkOnly)
        {
            // Every check-only request answers false, so user-driven connection checks fail while
            // real connects still go through the base logic.
            if (checkOnly)
            {
                return false;
            }

            return base.ConnectToImPort(partner, checkOnly);
        }

        private bool IsAutoConnectRequired(IInternalAttributeAccess configattributes, IAttributeProperties attributeproperties, AttributeAccessCode accesscode, bool defaultvalue)
        {
            // Always true, so manual disconnect is never offered for this variant.
            return true;
        }
    }
}
