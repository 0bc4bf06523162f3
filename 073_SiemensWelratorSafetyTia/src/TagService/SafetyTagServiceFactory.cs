/*
 * Creates safety user-constant objects from global constants of the Tags041 assembly. Each call
 * wraps the given constant in a new UserConstant, and the factory registers no services of its
 * own.
 */
extern alias Tags041;
using Siemens.Automation.ObjectFrame;
using Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using ISplTagService = Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;
using TargetScope = Tags041::Siemens.Welrator.Lang.Tags.LegacySupport.TargetScope;

namespace Siemens.Welrator.Safety.Tia.TagService
{
    /// <summary>
    ///     Implementation of the safety specific <see cref="ISafetyTagServiceFactory" />.
    /// </summary>
    internal class SafetyTagServiceFactory : AbstractFactory, ISafetyTagServiceFactory
    {
        /// <summary>
        ///     Constructor.
        /// </summary>
        public SafetyTagServiceFactory(IServiceContainer serviceContainer) : base(serviceContainer)
        {
        }

        /// <summary>
        /// This factory resolves nothing from the container, so there is nothing to register.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        #region Interface_ISafetyTagServiceFactory

        public Welrator.Safety.Interface.FOM.IUserConstant CreateUserConstant(Tags041::Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst.IGlobalConstant constant)
        {
            // The constant is passed to UserConstant as it is, without a null check.
            return new Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores.UserConstant(constant);
        }

        #endregion
    }
}
