/*
 * Contract for choosing the password type object that matches a given F-CPU.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;

    public interface IPasswordTypeFactory
    {
        IPasswordType CreatePasswordType(IFCpu fCpu);
    }
}
