using System;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Plus.CompileFilter;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.Plus
{
    /// <summary>
    /// Represents a failsafe compile which encapsulates a compile process.
    /// </summary>
    internal interface IFCompile : IDisposable
    {
        /// <summary>
        /// Gets the feedback <see cref="ICompileFeedback"/> messages of the failsafe compile process.
        /// </summary>
        /// <value>
        /// The feedback <see cref="ICompileFeedback"/> messages.
        /// </value>
        ICompileFeedback CompileFeedback { get; }

        /// <summary>
        /// Gets the compile data <see cref="IFCompileData"/> instance used for the compile process.
        /// </summary>
        /// <value>
        /// The compile data <see cref="IFCompileData"/> instance.
        /// </value>
        IFCompileData FCompileData { get; }

        /// <summary>
        /// Gets the compile filter <see cref="FCompileFilterBase"/> instance used for the compile process.
        /// </summary>
        /// <value>
        /// The compile filter <see cref="FCompileFilterBase"/> instance.
        /// </value>
        FCompileFilterBase FCompileFilter { get; }

        /// <summary>
        /// Gets the compile filter type <see cref="CompileFilterType"/> used for the compile process.
        /// </summary>
        /// <value>
        /// The type of the compile filter <see cref="CompileFilterType"/>.
        /// </value>
        CompileFilterType FCompileFilterType { get; }

        /// <summary>
        /// Executes the failsafe compile operation.
        /// </summary>
        /// <returns>
        /// <see cref="CompileReturnValue"/> containing the result of the failsafe compile operation.
        /// </returns>
        CompileReturnValue Compile();
    }
}
