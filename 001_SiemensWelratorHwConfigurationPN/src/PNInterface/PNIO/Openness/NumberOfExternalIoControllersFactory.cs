/*
 * Exposes the number of external IO controllers of a decentral interface as a uint property
 * adapter named NumberOfExternalIoControllers. The property is listed and created only while the
 * interface's decentral wrapper reports shared device support. Each read and write goes through a
 * new wrapper, which is disposed right after.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.Openness
{
    class NumberOfExternalIoControllersFactory : BaseEomPropertyAdapterFactory
    {
        #region Constants

        internal const string NumberOfExternalIoControllers = "NumberOfExternalIoControllers";

        /// <summary>
        /// Prioritaeten fuer die Sortierung
        /// </summary>
        const int s_PropertyPriority = 3000;

        #endregion

        #region Properties

        protected ICoreObject DecentralInterface { get; }
        
        #endregion
        
        #region Constructors and Destructor

        internal NumberOfExternalIoControllersFactory(ICoreObject decentralInterface)
        {
            // A null interface is rejected, because every property access reads its config object.
            this.DecentralInterface = decentralInterface ?? throw new ArgumentNullException(nameof(decentralInterface));

        }

        #endregion

        #region IPropertyAdapterFactory Members

        public override IList<string> GetAllPropertyAdapterNames()
        {
            if (this.IsRelevant())
            {
                return new List<string> { NumberOfExternalIoControllersFactory.NumberOfExternalIoControllers };
            }
            return new List<string>();
        }

        public override IPropertyAdapter GetPropertyAdapter(string name)
        {
            // Unknown names and interfaces without shared device support both yield null, matching
            // the empty name list returned in that case.
            if (name != NumberOfExternalIoControllersFactory.NumberOfExternalIoControllers)
            {
                return null;
            }
            
            if (!this.IsRelevant())
            {
                return null;
            }

            return CreatePropertyAdapter(
                this.DecentralInterface, 
                this.DecentralInterface.GetConfigObject(), 
                NumberOfExternalIoControllersFactory.NumberOfExternalIoControllers, 
                typeof(uint), 
                GetProperty, 
                SetProperty, 
                false,
                s_PropertyPriority,
                true, 
                null,
                null,
                true
            );
        }

        #endregion

        /// <summary>
        /// Virtual, so derived factories can replace the relevance test; it is queried on every
        /// name listing and adapter request and is not cached.
        /// </summary>
        protected virtual bool IsRelevant()
        {
            using (var dao = PnIOIFDecentralBLWrapperFactory.Create(this.DecentralInterface.GetConfigObject()))
            {
                return dao.SharedDeviceSupported;
            }
        }

        private object GetProperty(PropertyAdapterBase adapter)
        {
            using (var dao = PnIOIFDecentralBLWrapperFactory.Create(this.DecentralInterface.GetConfigObject()))
            {
                return dao.NumberOfExternalIoControllers;
            }
        }

        private void SetProperty(PropertyAdapterBase adapter, object propertyValue)
        {
            using (var dao = PnIOIFDecentralBLWrapperFactory.Create(this.DecentralInterface.GetConfigObject()))
            {
                // The value is converted with the current culture, so a string such as "3" becomes
                // 3. Non-numeric text throws FormatException, and values below 0 or above
                // uint.MaxValue throw OverflowException, before the setter is called.
                dao.SetNumberOfExternalIoControllers(Convert.ToUInt32(propertyValue, CultureInfo.CurrentCulture));
            }
        }
    }
}
