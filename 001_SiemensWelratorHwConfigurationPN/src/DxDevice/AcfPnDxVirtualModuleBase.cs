using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    /// <summary>
    /// Acf behavior class for the Virtual module for transfer areas.
    /// </summary>
    [Acf("AcfPnDxVirtualModuleBase", 12,0,0,0)]
    public class AcfPnDxVirtualModuleBase : AcfSingletonBase
    {
        #region Constructors
        /// <summary>
        /// Used constructor
        /// </summary>
        /// <param name="acfInfo">Acf information</param>
        public AcfPnDxVirtualModuleBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion Constructors
        #region IAcfInit Members
        /// <summary>
        /// Initialize ACF (e.g. create attributes)
        /// </summary>
        /// <param name="mgr">Acf manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if(mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            base.InitAcf(mgr);

            //Nothing more to do in case of a temporary context
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
        }
        #endregion

        /// <summary>
        /// Method which will be called before the Acf will be removed during removing the current owner object from the HwCn
        /// </summary>
        /// <param name="acfManager">Manager for Acfs</param>
        public override void PrepareRemove(IAcfManager acfManager)
        {
            if (acfManager is null)
            {
                throw new ArgumentNullException("acfManager");
            }

            // Unlike InitAcf, the temporary-context check comes before the base call, so
            // base.PrepareRemove never runs in a temporary context.
            if (acfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
            base.PrepareRemove(acfManager);
        }

    }
}
