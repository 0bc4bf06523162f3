/*
 * Declares reading a stored password as an IPassword, with HasPassword reporting whether one
 * exists.
 */
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    public interface IPasswordReader
    {
        IPassword Read();

        bool HasPassword { get; }
    }
}
