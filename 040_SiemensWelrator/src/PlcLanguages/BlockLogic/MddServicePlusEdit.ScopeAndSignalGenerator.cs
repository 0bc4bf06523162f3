/*
 * Two feature flags of the plus edit service, each read from the device's edit attributes under
 * its own key and passed false as the fallback value of GetMddPropertyOrDefault.
 */
using Siemens.Automation.CommonServices.BasicTypes;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.ByteArray;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed partial class MddServicePlusEdit : 
        MddServiceEdit,
        IMDDPlusServiceEdit
    {
        #region IMDDPlusServiceEdit

        public bool NewScope
        {
            get
            {
                return GetMddPropertyOrDefault("FeatNewScope", false);
            }
        }

        public bool SupportsSignalGeneratorFBAndSignals
        {
            get 
            {
                // The key spells Fb where the property name spells FB, and the lookup uses the key
                // exactly as written.
                return GetMddPropertyOrDefault("FeatSupportsSignalGeneratorFbAndSignals", false);
            }
        }
        #endregion //IMDDPlusServiceEdit
    }
}
