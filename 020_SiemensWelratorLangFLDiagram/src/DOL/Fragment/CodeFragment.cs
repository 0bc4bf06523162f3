#define TRACE_ENABLED

using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fragment
{
    /// <summary>
    /// This class represents an code fragment. These fragments do not affect the execution order.
    /// </summary>
    internal abstract class CodeFragment : IFLDCodeFragment
    {
        /// <summary>
        /// Gets or sets the statement identifier.
        /// </summary>
        /// <value>The statement identifier.</value>
        public IBaseStatementListCompiler Compiler { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public FragmentType Type { get; set; } = FragmentType.UNDEF;
    }
}
