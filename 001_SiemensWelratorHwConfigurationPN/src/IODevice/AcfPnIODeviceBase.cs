namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// The base of the ACFs of an IO device: it answers the device's "RefreshSLCInputData" method, by which the
    /// frame generation asks the device to bring its frames (the SLC's input data) up to date.
    /// </summary>
    public abstract class AcfPnIODeviceBase : AcfBase
    {
        private const string s_RefreshSlcInputDataMethod = "RefreshSLCInputData";

        protected AcfPnIODeviceBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            mgr?.BaseActions?.RegisterMethod(s_RefreshSlcInputDataMethod, GenericMethodRefreshSLCInputData);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            mgr?.BaseActions?.UnregisterMethod(s_RefreshSlcInputDataMethod, GenericMethodRefreshSLCInputData);
            base.PrepareRemove(mgr);
        }

        /// <summary>
        /// Sets the attributes of the IO device to the values (e.g. the SLC attributes cloned from another connector);
        /// an attribute without a value (null) is left as it is.
        /// </summary>
        public static void UpdateAttributes(IAcfManager acfManager, System.Collections.Generic.IDictionary<string, object> attributesAndValues)
        {
            if (acfManager?.ConfigObject == null || attributesAndValues == null)
            {
                return;
            }
            foreach (var attributeAndValue in attributesAndValues)
            {
                if (attributeAndValue.Value != null)
                {
                    acfManager.ConfigObject.AttributeAccess.SetAnyAttribute(attributeAndValue.Key, attributeAndValue.Value);
                }
            }
        }

        /// <summary>
        /// Gives the IO device of the ACF manager the attributes of system redundancy it lacks (the redundancy data
        /// hold time and the maximum takeover time, persistent and writable, 0 until they are calculated). Nothing
        /// where the device has no IO device ACF.
        /// </summary>
        public static void HandleRedundantAttributes(AcfPnIODeviceBase acfPnIODevice, IAcfManager acfManager)
        {
            if (acfPnIODevice == null || acfManager?.ConfigObject == null)
            {
                return;
            }
            foreach (string attributeName in new[] { "PnIoRedundancyDataHoldTime", "PnIoMaximumTakeoverTime" })
            {
                var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                acfManager.ConfigObject.AttributeAccess.GetAnyAttribute<int>(attributeName, accessCode, 0);
                if (!accessCode.IsOkay)
                {
                    acfManager.ConfigObject.AttributeAccess.AddAnyAttribute<int>(attributeName, attributeName, 0, true, true);
                }
            }
        }

        /// <summary>Brings the frames of the device (the IO controller in the arguments, if any) up to date.</summary>
        protected abstract void GenericMethodRefreshSLCInputData(IMethodData methodData);
    }
}
