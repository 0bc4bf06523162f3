namespace Siemens.Welrator.Safety.UI.DataBinding
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// A check box adapter implementation.
    /// </summary>
    internal abstract class ToggleAdapterBase : GenericAdapterBase<bool>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleAdapterBase"/> class.
        /// </summary>
        /// <param name="fCpu">f-CPU object that represents the corresponding CPU.</param>
        /// <param name="commandProcessor">Command processor.</param>
        protected ToggleAdapterBase(IFCpu fCpu, ICommandProcessor commandProcessor) : base(fCpu, commandProcessor)
        {
        }
    }
}
