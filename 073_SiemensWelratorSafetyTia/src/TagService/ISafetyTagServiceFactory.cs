using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;

namespace Siemens.Welrator.Safety.Tia.TagService
{
    internal interface ISafetyTagServiceFactory
    {
        /// <summary>
        /// Wraps a global constant as a user constant.
        /// </summary>
        IUserConstant CreateUserConstant(IGlobalConstant constant);
    }
}
