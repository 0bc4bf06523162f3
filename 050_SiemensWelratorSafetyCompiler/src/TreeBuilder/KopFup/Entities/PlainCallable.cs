/*
 * Three callable variants each hand PlainCallableBase the code block they call and name themselves
 * differently: a function by its block name, a multi-instance by its data member name, and an
 * instance data block by that DB's block name. A detector is also given that always reports no
 * optional parameters.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    internal class FunctionCallable : PlainCallableBase
    {
        public FunctionCallable(IFCodeBlock codeBlock) : base(codeBlock)
        {
        }

        public override string Name { get { return CalledCodeBlock.BlockName; } }
    }

    internal class MultiInstanceCallable : PlainCallableBase
    {
        public MultiInstanceCallable(IFDataMember multiInstance)
            : base((IFCodeBlock)multiInstance.MultiInstanceBlock)
        {
            MultiInstance = multiInstance;
        }

        public override bool HasMultiInstance { get { return true; } }

        public override IFDataMember MultiInstance { get; }

        public override string Name { get { return MultiInstance.Name; } }
    }

    internal class InstanceDataBlockCallable : PlainCallableBase
    {
        public InstanceDataBlockCallable(IFInstanceDataBlock instanceDataBlock)
            : base(instanceDataBlock.FunctionBlock)
        {
            InstanceDataBlock = instanceDataBlock;
        }

        public override bool HasInstanceDataBlock { get { return true; } }

        public override IFInstanceDataBlock InstanceDataBlock { get; }

        public override string Name { get { return InstanceDataBlock.BlockName; } }
    }

    internal class NoOptionalParameterDetector : IOptionalParameterDetector
    {
        #region Public members

        public IEnumerable<IOptionalParameter> Detect()
        {
            // Callers that enumerate the result get no optional parameters.
            return Enumerable.Empty<IOptionalParameter>();
        }

        #endregion
    }
}
