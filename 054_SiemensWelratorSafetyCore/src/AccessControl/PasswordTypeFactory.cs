/*
 * Picks the password type for an F-CPU from its type information, building a new PasswordTypePlus
 * or PasswordTypeClassic on each call. Both are built around the password manager that is resolved
 * from the service container. RegisterServices makes that manager available under its DLC id.
 */
namespace Siemens.Welrator.Safety.Core.AccessControl
{
    using System;
    using Siemens.Welrator.Safety.Interface;
    using static Siemens.Welrator.Safety.Interface.Dlcs;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Security;
    using Siemens.Welrator.Safety.Interface.ServiceContainer;

    internal class PasswordTypeFactory : AbstractFactory, IPasswordTypeFactory
    {
        public PasswordTypeFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        protected override void RegisterServices()
        {
            Register<IPasswordManager>(Siemens.Welrator.Safety.Interface.Dlcs.PasswordManager);
        }

        public IPasswordType CreatePasswordType(IFCpu fCpu)
        {
            if (fCpu == null)
            {
                throw new ArgumentNullException("fCpu");
            }

            // Plus is tested first, so a CPU that reports both IsPlus and IsClassic gets the plus
            // type. A CPU that reports neither throws InvalidOperationException.
            if (fCpu.TypeInformation.IsPlus)
            {
                return new PasswordTypePlus(Resolve<IPasswordManager>());
            }
            else if (fCpu.TypeInformation.IsClassic)
            {
                return new PasswordTypeClassic(Resolve<IPasswordManager>());
            }
            else
            {
                string message = "CPU of incorrect type.";
                throw new InvalidOperationException(message);
            }
        }
    }
}
