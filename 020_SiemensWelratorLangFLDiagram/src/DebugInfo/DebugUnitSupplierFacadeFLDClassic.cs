using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The classic implementation of the DebugUnitSupplierFacadeFLD class, which obtains its
    /// debug unit supplier for FLD from the debug information factory.
    /// </summary>
    internal class DebugUnitSupplierFacadeFLDClassic : DebugUnitSupplierFacadeFLD
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DebugUnitSupplierFacadeFLDClassic()
        {
        }

        /// <summary>
        /// Implementation of IDlc.Clone
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>The cloned behaviour</returns>
        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            // Only the working context is attached to the clone; no supplier or compile unit is
            // copied, and the clone builds its own supplier lazily.
            DebugUnitSupplierFacadeFLDClassic clonedBehaviour = new DebugUnitSupplierFacadeFLDClassic();
            clonedBehaviour.Attach(workingContext);
            return clonedBehaviour;
        }

        /// <summary>
        /// Gets the attached debug unit supplier from the given debug information factory.
        /// </summary>
        /// <param name="debugInformationFactory">The debug information factory maintaining
        /// and triggering creation of the correct sub debug unit supplier.</param>
        /// <returns>The created debug unit supplier.</returns>
        protected override IDebugUnitSupplier GetDebugUnitSupplierFromDebugInformationFactory(IDebugInformationFactory debugInformationFactory)
        {
            IDebugUnitSupplier result = null;
            if (debugInformationFactory != null)
            {
                // The factory chooses the FLD supplier for the matching debug information version;
                // a null result causes the invalid version message.
                result = debugInformationFactory.GetNewDebugUnitSupplierForFLD();
            }
            return result;
        }
    }
}
