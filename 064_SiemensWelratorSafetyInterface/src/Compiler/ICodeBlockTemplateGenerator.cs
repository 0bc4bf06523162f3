using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Compiler;
/// <summary>
/// Contract for finding or generating a runtime group's global F-I/O status block. Callers can try
/// the lookup first and generate only when nothing suitable exists.
/// </summary>
public interface ICodeBlockTemplateGenerator
{
    /// <summary>
    /// Tries to get an already existing <see cref="IGlobalFIOStatusBlock"/> from the runtimegroup
    /// satisfying
    /// - name equals <name>f_r5002_<rtgnr>
    /// - number or name must be the default number or value
    /// - if multiple blocks with <name> and default number exist, the on with the higher number is
    /// returned
    /// </summary>
    /// <param name="runtimegroup">The runtimegroup</param>
    /// <param name="globalFIOStatusBlock"> The globalFIOStatusBlock, if found</param>
    bool TryGetExistingGlobalFIOStatusBlock(IFRuntimegroup runtimegroup,
        out IGlobalFIOStatusBlock globalFIOStatusBlock);

    /// <summary>
    /// Generates the global fio status block
    /// </summary>
    /// <param name="runtimegroup">The runtimegroup</param>
    /// <param name="overwriteBlock">if an existing block should be overwritten</param>
    /// <returns>The fio status block</returns>
    IGlobalFIOStatusBlock GenerateGlobalFIOStatusBlock(IFRuntimegroup runtimegroup, bool overwriteBlock);
}
