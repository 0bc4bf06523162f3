/*
 * Supplies failsafe interface extensions for a block. For a non-null block it asks the failsafe
 * know-how for an interface type supplier. Only when one exists does it build a
 * FailsafeBlockInterfaceExtensions from that supplier, the object factory and the resolved
 * classifier and know-how factory; otherwise it returns null and the block gets no failsafe
 * extensions. OnPostAttach must register both services before GetExtensions and the
 * FailsafeKnowHow property resolve them.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Editors.KopFup.BlockInterface
{
    internal class FailsafeBlockInterfaceExtensionFactoryImpl : AbstractDlc, IBlockInterfaceExtensionFactory
    {
        /// <summary>
        /// Resolved anew on each access rather than cached in a field.
        /// </summary>
        private IFailsafeKnowHow FailsafeKnowHow
        {
            get
            {
                return Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow;
            }
        }

        #region CTORs
        private FailsafeBlockInterfaceExtensionFactoryImpl()
        {
        }
        #endregion

        BlockInterfaceExtensions IBlockInterfaceExtensionFactory.GetExtensions(ICoreObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block", "Failsafe Interface extension was call without valid block: block = null!");
            }

            // Check if the given block is under protection
            IInterfaceTypeSupplier typeSupplier = FailsafeKnowHow.GetBlockItfTypeSupplier(block);
            // A null supplier means the know-how gives this block no failsafe interface types.
            if (typeSupplier != null)
            {
                return new FailsafeBlockInterfaceExtensions(block, typeSupplier, FailsafeObjectFactory, Resolve<IClassifier>(), Resolve<IFailsafeKnowHowFactory>());
            }
            return null;
        }

        protected override void OnPostAttach()
        {
            // These registrations make the Resolve calls in GetExtensions and FailsafeKnowHow
            // succeed.
            Register<IClassifier>(Dlcs.FailsafeClassifierService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
        }
    }
}
