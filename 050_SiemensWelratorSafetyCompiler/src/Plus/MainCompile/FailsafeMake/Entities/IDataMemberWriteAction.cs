/*
 * Declares a write action on a settable data member, with a read-only changed flag and a Write
 * call.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface IDataMemberWriteAction
    {
        IFDataMember DataMember { get; set; }
        bool HasValueChanged { get; }
        void Write();
    }
}
