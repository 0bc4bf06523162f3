/*
 * A call-typed interface parameter with direction fixed to In, data type to Call and coded type to
 * Void, whose value is exposed as ICallValue.
 */
using System;

using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal class CallParameter : InterfaceParameter<ICallValue>, ICallParameter
    {
        public CallParameter(string name, InterfaceSection section, int sectionIndex)
            : base(name, InterfaceType.In, section, sectionIndex, DataType.Call, CodedType.Void)
        {
        }

        ICallValue ICallParameter.Value
        {
            get => TypedValue;
            set => TypedValue = value;
        }
    }
}
