/*
 * Declares a factory that wraps a global constant from the Tags041 alias as an IUserConstant.
 */
extern alias Tags041;
using Siemens.Welrator.Safety.Interface.FOM;
using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;

namespace Siemens.Welrator.Safety.Tia.TagService
{
    internal interface ISafetyTagServiceFactory
    {
        IUserConstant CreateUserConstant(IGlobalConstant constant);
    }
}
