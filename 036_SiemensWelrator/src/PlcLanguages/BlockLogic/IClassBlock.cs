namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Model.OOP;

    /// <summary>
    /// A class block, optionally derived from a BaseClass that may chain further.
    /// </summary>
    public interface IClassBlock : IBlockBase
    {
        /// <summary>
        /// Follow this to walk the class hierarchy; the recursive lookups in IClassNameService go
        /// up this chain.
        /// </summary>
        IClassBlock BaseClass { get; }

        IMethodBlockCollection MethodBlocks { get; }

        /// <summary>
        /// Gets the accessibility.
        /// </summary>
        /// <value>The accessibility of problem definition.</value>
        Accessibility Accessibility { get; }

        /// <summary>
        /// Blob holding the method list of the class.
        /// </summary>
        CoreBlob MethodList { get; set; }
    }
}
