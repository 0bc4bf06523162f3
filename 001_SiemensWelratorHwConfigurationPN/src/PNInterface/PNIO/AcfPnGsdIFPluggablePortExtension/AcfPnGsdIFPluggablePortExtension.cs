/*
 * Registers a consistency check on the configuration object for as long as this ACF is attached.
 * InitAcf registers OnCheckConsistency as a multicast handler under "CheckConsistency" with the
 * value 5000, and PrepareRemove unregisters it with the same name and value. Each call casts the
 * method data and passes it to CheckConsistencyUtility.CheckConsistency_NO_PORT_FOR_INTERFACE.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using System;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.AcfPnGsdIFPluggablePortExtension
{
    /// <summary>
    /// Base (C#) class for the <code>AcfPnGsdIFPluggablePortExtension</code> ACF.
    /// The ACF is used to ensure that always at least one port is plugged inside an I/O controller
    /// interface submodule.
    /// </summary>
    [AcfAttribute( "AcfPnGsdIFPluggablePortExtension", 14, 0, 0, 0 )]
    public class AcfPnGsdIFPluggablePortExtension : AcfBase
    {
        public AcfPnGsdIFPluggablePortExtension( IAcfInfo acfInfo )
            : base( acfInfo )
        {
        }

        #region common method overrides

        /// <param name="mgr">AcfManager component</param>
        public override void InitAcf( IAcfManager mgr )
        {
            if (mgr == null)
            {
                throw new ArgumentNullException( "mgr" );
            }

            // InitActions reads AcfManager.ConfigObject, so it runs only after the base
            // initialization.
            base.InitAcf( mgr );

            InitActions();
        }

        public override void PrepareRemove()
        {
            // The name and 5000 here must match InitActions, or the handler stays registered after
            // removal.
            CloseActions();
            base.PrepareRemove();
        }

        #endregion

        #region content

        void InitActions()
        {
            AcfManager.ConfigObject.BaseActions.RegisterMulticastMethod( "CheckConsistency", 5000, OnCheckConsistency );
        }

        void CloseActions()
        {
            AcfManager.ConfigObject.BaseActions.UnregisterMulticastMethod( "CheckConsistency", 5000, OnCheckConsistency );
        }

        private void OnCheckConsistency( Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData methodData )
        {
            // This is a direct cast, so a method data object of another type throws
            // InvalidCastException; the null check below catches only a null argument.
            var data = (Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ICheckConsistencyMethodData)methodData;
            if (null == data)
            {
                throw new ArgumentNullException( "methodData" );
            }

            Common.CheckConsistencyUtility.CheckConsistency_NO_PORT_FOR_INTERFACE( data );
        }
        #endregion
    }
}
