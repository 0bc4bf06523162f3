using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded
{
    /// <summary>
    /// Further enhances the functionality of <see cref="IInstructionBlock"/>.
    /// </summary>
    internal interface IInstructionBlockEdit : IInstructionBlock
    {
        /// <summary>
        /// Registers <see cref="IEvtalinbleValue"/>s which are flagged localidb.<br/>
        /// Registered <see cref="IEvtalinbleValue">access values</see> are accessed later.
        /// </summary>
        /// <param name="values">The <see cref="IEvtalinbleValue">access values</see>.</param>
        void AddGlobalAccessesWhichAreFlaggedLocalIdb(params IEvtalinbleValue[] values);

        /// <summary>
        /// Registers <see cref="IEvtalinbleValue"/>s.<br/>
        /// Registered <see cref="IEvtalinbleValue">access values</see> are accessed later.
        /// </summary>
        /// <param name="values">The <see cref="IEvtalinbleValue">access values</see>.</param>
        void AddGlobalAccesses(params IEvtalinbleValue[] values);
    }
}
