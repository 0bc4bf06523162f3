using Siemens.Welrator.Lang.Build.DOLExternal;
namespace Siemens.Welrator.Lang.Make;

/// <summary>
/// CompilerExtension that is executed for Compilables.
/// </summary>
public interface ICompilableCompilerExtension
{
    /// <summary>
    /// Calculate block interface check sums.
    /// </summary>
    /// <param name="context">The make context.</param>
    /// <returns>MakeState of method execution.</returns>
    MakeState GenerateBlockInterface(IMakeContext context);
}
