namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// IIecplObjectSupport implements the function IsIecplObjectSupported
    /// which calculates if the given core-object is supported by the block.
    /// </summary>
    public interface IIECPLObjectSupport
    {
        /// <summary>
        /// Is the core-object supported?
        /// </summary>
        /// <returns>Boolean value. True when supported.</returns>
        /// <param name="coreObject">The core object to test for suport.</param>
        bool IsIecplObjectSupported(ICoreObject coreObject, out ProhibitedActions prohibitedActions, out IMessageCell messageCell);
    }
}
