/*
 * Declares writing an IPassword, the counterpart of IPasswordReader.
 */
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    public interface IPasswordWriter
    {
        void Write(IPassword password);
    }
}
