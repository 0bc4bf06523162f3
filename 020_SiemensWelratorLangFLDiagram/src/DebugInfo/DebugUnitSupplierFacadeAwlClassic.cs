/*
 * STL variant of the AWL facade: the supplier it wraps comes from the factory's STL supplier
 * method, and cloning gives a fresh facade attached to the given working context.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class DebugUnitSupplierFacadeAwlClassic : DebugUnitSupplierFacadeAwl
    {
        public DebugUnitSupplierFacadeAwlClassic()
        {}

        /// <summary>
        /// The clone shares nothing with this instance except the working context it is attached
        /// to.
        /// </summary>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            var factory = new DebugUnitSupplierFacadeAwlClassic();
            factory.Attach(workingContext);
            return factory;
        }

        /// <summary>
        /// A null factory gives a null supplier instead of throwing.
        /// </summary>
        protected override IDebugUnitSupplier GetDebugUnitSupplierFromDebugInformationFactory(IDebugInformationFactory debugInformationFactory)
        {
            IDebugUnitSupplier debugUnitSupplier = null;

            if (debugInformationFactory != null)
            {
                debugUnitSupplier = debugInformationFactory.GetNewDebugUnitSupplierForSTL();
            }

            return debugUnitSupplier;
        }
    }
}
