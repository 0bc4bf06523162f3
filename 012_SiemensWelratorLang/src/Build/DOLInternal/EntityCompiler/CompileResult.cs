namespace Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler
{
    /// <summary>
    /// The result of compiling one entity of the build: the entity's name, whether the compile succeeded, and the compiler's payload (e.g. its result reader).
    /// </summary>
    public class CompileResult
    {
        /// <summary>The name of the compiled entity (a block name).</summary>
        public string CompiledEntity { get; set; }

        public bool CompileSuccessful { get; set; }

        /// <summary>What the compiler hands on with the result, read by the result synchronizers.</summary>
        public object Payload { get; set; }
    }
}
