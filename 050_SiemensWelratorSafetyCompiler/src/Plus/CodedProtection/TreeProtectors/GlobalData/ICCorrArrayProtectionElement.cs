/*
 * Is itself a data member init protection element and a protection element, and accepts children
 * of the data member init type, so these elements can nest.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface ICCorrArrayProtectionElement : IDataMemberInitProtectionElement, IProtectionElement
    {
        void Add(IDataMemberInitProtectionElement child);
    }
}
