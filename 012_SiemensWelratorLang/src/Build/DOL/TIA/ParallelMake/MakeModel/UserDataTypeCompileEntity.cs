/*
 * Represents a user data type as a compile entity with entity type "UserDataType" and a generator
 * order fixed at 0, which places it in the same group as ordinary code blocks.
 */
using System;

using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal class UserDataTypeCompileEntity : IUserDataTypeCompileEntity
    {
        public string FullyQualifiedName { get; }

        public string EntityType { get => "UserDataType"; }

        public IIECPLObject IecplObject { get; }

        public int GeneratorOrder => 0;

        /// <summary>
        /// Both the name and the block object are required.
        /// </summary>
        public UserDataTypeCompileEntity(string fqn, IIECPLObject iecplObject)
        {
            FullyQualifiedName = fqn ?? throw new ArgumentNullException(nameof(fqn));
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
        }
    }
}
