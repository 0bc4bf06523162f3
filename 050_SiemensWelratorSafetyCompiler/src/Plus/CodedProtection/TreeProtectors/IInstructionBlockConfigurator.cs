namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Interface to configure a tree before protection.
    /// </summary>
    internal interface IInstructionBlockConfigurator
    {
        /// <summary>
        /// This method is called to initialize the parent configurator, if it has one.
        /// Do not call manually, only use it as part of the IInstructionBlockTreeProtector interface,
        /// in which two ways to initialize it are available (via TreeProtector, or via FobTreeProtector).
        /// </summary>
        void Configure();
    }
}
