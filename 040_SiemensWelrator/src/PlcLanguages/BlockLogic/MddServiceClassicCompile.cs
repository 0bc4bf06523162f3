/*
 * Compile-time settings for classic controllers. UseSignGeneratorBlock is looked up on every get.
 * IsDC1500 is stored in the object and changes only when Update runs, after the base type has
 * processed the new property set.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.SwTarget.Base;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServiceClassicCompile :
        MddServiceCompile,
        IMDDClassicServiceCompile
    {
        #region IMDDClassicServiceCompile

        public bool UseSignGeneratorBlock
        {
            get
            {
                // Reads PclFSignGenFbReference with false as the fallback; the classic edit
                // service's flag with the same name reads FeatUseSignGeneratorFb instead.
                return GetMddPropertyOrDefault("PclFSignGenFbReference", false);
            }
        }

        public bool IsDC1500 { get; private set; }

        #endregion //IMDDClassicServiceCompile

        /// <summary>
        /// Constructs a new MDD-Service for classic controllers
        /// </summary>
        /// <param name="mddProperties"></param>
        internal MddServiceClassicCompile(IMddProperties mddProperties) 
            : base(mddProperties)
        {
        }

        #region override of MddServiceCompile

        /// <summary>
        /// Updates the MDD-Service with the given MDD-properties.
        /// </summary>
        public override void Update(IMddProperties properties)
        {
            // The base update runs first, and then the DC1500 flag is refreshed from the same
            // property set.
            base.Update(properties);

            bool d = false;
            // A missing IecplCtrlDC1500 resets the flag to false, so a true value from an earlier
            // property set does not survive an update.
            if (properties.TryGetProperty("IecplCtrlDC1500", out d))
                IsDC1500 = d;
            else
                IsDC1500 = false;
        }

        #endregion //Override of MddServiceCompile
    }
}
