using Siemens.Welrator.Lang.Build.DOLExternal;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Factory to create generators
    /// </summary>
    public interface ICompilableGeneratorFactory
    {
        /// <summary>
        /// Creates a generator.
        /// </summary>
        /// <param name="context">The context in which the generator is used.</param>
        /// <returns>The generator.</returns>
        ICompilableGenerator CreateGenerator(IMakeContext context);
    }
}
