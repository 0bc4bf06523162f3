/*
 * Represents a library element as a compile entity with entity type "SystemElement" and a
 * generator order fixed at 0, so it never joins the order-1 group that BRIVOBEX and STL code
 * blocks form.
 */
using System;

using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal class SystemElementCompileEntity : ISystemElementCompileEntity
    {
        public string FullyQualifiedName { get; }

        public string EntityType { get => "SystemElement"; }

        public IIECPLObject IecplObject { get; }

        public int GeneratorOrder => 0;

        /// <summary>
        /// Both the name and the block object are required, and are checked the same way as for
        /// code-block entities.
        /// </summary>
        public SystemElementCompileEntity(string fqn, IIECPLObject iecplObject)
        {
            FullyQualifiedName = fqn ?? throw new ArgumentNullException(nameof(fqn));
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
        }
    }
}
