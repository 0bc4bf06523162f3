using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt
{
    /// <summary>
    /// Implements remanent storage for <see cref="IPn23"/> data module based on the <see cref="IDomainDirtyFlag"/> PNFunction.
    /// </summary>
    /// <seealso cref="IPn23ValueAccessor" />
    internal class Pn23ValueAccessor : IPn23ValueAccessor
    {
        /// <summary>
        /// The core object
        /// </summary>
        private readonly ICoreObject m_CoreObject;

        /// <summary>
        /// The facade
        /// </summary>
        private IHwcnBasicsFacade HwcnBasicsFacade => ((Siemens.Automation.Basics.IDlc)m_CoreObject.Context).WorkingContext?.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;



        /// <summary>
        /// Initializes a new instance of the <see cref="Pn23ValueAccessor"/> class.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <exception cref="System.ArgumentNullException">The arguments.</exception>
        public Pn23ValueAccessor(ICoreObject coreObject)
        {
            // Store access is keyed by this object's Id, so the core object is required.
            m_CoreObject = coreObject ?? throw new System.ArgumentNullException(nameof(coreObject));
        }

        /// <summary>
        /// Gets the value of pn23 attribute from the store.
        /// </summary>
        /// <param name="configAttributes">This parameter is ignored.</param>
        /// <param name="attributeProperties">The attribute properties.</param>
        /// <param name="accessCode">This  parameter is ignored.</param>
        /// <param name="defaultValue">This parameter is ignored.</param>
        /// <returns>
        /// Value from the store or 0 if this method failed to load the stored value.
        /// </returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public uint GetPn23Value(IInternalAttributeAccess configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, uint defaultValue)
        {
            if(attributeProperties == null) {
                throw new System.ArgumentNullException(nameof(attributeProperties));
            }

            // The values live in the DomainDirtyFlag DLC, keyed by core object id, not in the
            // object's own attributes.
            IDomainDirtyFlag domainDirtyFlag = HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            if(domainDirtyFlag == null)
            {
                // Returns 0 rather than defaultValue when the store service cannot be loaded.
                return 0;
            }
            IPn23 store = domainDirtyFlag.GetPn23(m_CoreObject.Id);
            if(store == null)
            {
                // An object with no stored entry also reads as 0.
                return 0;
            }
            // The attribute name alone selects the field; accessCode and defaultValue play no
            // part.
            return GetValueByName(attributeProperties.Name, store);
        }


        /// <summary>
        /// Drops the value of Pn23 attribute.
        /// </summary>
        /// <param name="configAttributes">This parameter is ignored.</param>
        /// <param name="properties">The properties.</param>
        /// <param name="accessCode">This  parameter is ignored.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="checkOnly">If true only check; nothing is written.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public void SetPn23(IInternalAttributeAccess configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, uint newValue, bool checkOnly)
        {
            if(properties == null) {
                throw new System.ArgumentNullException(nameof(properties));
            }

            // Without the store service the write is dropped without error.
            IDomainDirtyFlag domainDirtyFlag = HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            if(domainDirtyFlag == null || checkOnly)
            {
                return;
            }

            domainDirtyFlag.SetPn23(m_CoreObject.Id, properties.Name, newValue);
        }


        /// <summary>
        /// Gets the pn23 attribute value from specified core object.
        /// </summary>
        /// <param name="name">The attribute name.</param>
        /// <param name="pn23">The pn23 attribute store.</param>
        /// <returns>The value of the attribute</returns>
        private uint GetValueByName(string name, IPn23 pn23)
        {
            // Only these three names are mapped. Any other name reads as 0, the same as a stored
            // 0.
            switch(name) {
                case "PnIrtHighestSyncClass":
                    return pn23.PnIrtHighestSyncClass;
                case "PnIrtSwitchActualBridgingDelay":
                    return pn23.PnIrtSwitchActualBridgingDelay;
                case "PnIrtPackgroupNumber":
                    return pn23.PnIrtPackgroupNumber;
                default:
                    return 0u;
            }
        }
    }
}
