/*
 * Builds a fixed, ordered list of special access use cases when it is constructed, and hands out
 * the first one that claims a given command. Each use case gets the failsafe object factory and
 * the hardware configuration info resolved from the service container. RegisterServices supplies
 * IHwcnInfo from the global hwcn info service. One SpecialCommandDeterminer is created with the
 * factory and returned on every request.
 */
namespace Siemens.Welrator.Safety.Tia.AccessControl.SpecialAccessUseCases;

using Siemens.Welrator.Safety.Interface;
using System.Collections.Generic;
using Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Utilities;

/// <summary>
/// SpecialAccessUseCaseFactory.
/// </summary>
/// <seealso cref="Simatic.Safety.Interface.AbstractFactory" />
/// <seealso cref="Simatic.Safety.Tia.ISpecialAccessUseCaseFactory" />
internal class SpecialAccessUseCaseFactory : AbstractFactory, ISpecialAccessUseCaseFactory
{
    private readonly ISpecialCommandDeterminer m_SpecialCommandDeterminer;
    /// <summary>
    /// The insertion order is also the order of the responsibility checks in
    /// TryGetResponsibleAccessUseCase.
    /// </summary>
    private readonly IList<ISpecialAccessUseCase> m_SpecialAccessUseCases = new List<ISpecialAccessUseCase>();

    /// <summary>
    /// Initializes a new instance of the <see cref="SpecialAccessUseCaseFactory" /> class.
    /// </summary>
    /// <param name="serviceContainer"><see cref="IServiceContainer"/></param>
    public SpecialAccessUseCaseFactory(IServiceContainer serviceContainer)
        : base(serviceContainer)
    {
        InitSpecialAccessUseCases();
        m_SpecialCommandDeterminer = new SpecialCommandDeterminer();
    }

    private void InitSpecialAccessUseCases()
    {
        // Two command ids are claimed by name: "Common.Delete" and "Application.Delete". Because
        // this entry is added first, it wins for those ids over every later use case.
        m_SpecialAccessUseCases.Add(new SpecialAccessUseCaseDeleteFObject(Resolve<IFailsafeObjectFactory>(), Resolve<IHwcnInfo>()));
        m_SpecialAccessUseCases.Add(new SpecialAccessUseCaseHWChange(Resolve<IFailsafeObjectFactory>(), Resolve<IHwcnInfo>()));
        m_SpecialAccessUseCases.Add(new SpecialAccessUseCaseDeleteRuntimegroup(Resolve<IFailsafeObjectFactory>(), Resolve<IHwcnInfo>()));
        // This entry also needs common utilities, which come from the CommonUtilitiesWrapper
        // instance rather than from the container.
        m_SpecialAccessUseCases.Add(new SpecialAccessUseCaseInstructionProfile(Resolve<IFailsafeObjectFactory>(), Resolve<IHwcnInfo>(), CommonUtilitiesWrapper.GetInstance()));
        m_SpecialAccessUseCases.Add(new SpecialAccessUseCaseSinumerikChangeSafetyMode(Resolve<IFailsafeObjectFactory>(), Resolve<IHwcnInfo>()));
    }

    /// <summary>
    /// Registers Services at ServiceContainer
    /// </summary>
    protected override void RegisterServices()
    {
        Register<IHwcnInfo>(Dlcs.GlobalHwcnInfoService);
    }

    /// <summary>
    ///  Determines Responsibilities.
    /// </summary>
    public bool TryGetResponsibleAccessUseCase(ICommand command, out ISpecialAccessUseCase specialAccessUseCase)
    {
        // The first match wins. For example, a "Common.Delete" command is claimed by the delete
        // use case, and the instruction profile use case, fourth in the list, is only asked when
        // the first three decline.
        foreach (var useCase in m_SpecialAccessUseCases)
        {
            if (useCase.IsResponsible(command))
            {
                specialAccessUseCase = useCase;
                return true;
            }
        }

        // The out value is null with a false result when no use case claims the command.
        specialAccessUseCase = null;
        return false;
    }

    /// <summary>
    /// Get a instance to recognize for the current selected commands the SpecialAccessSwitch on the interface.
    /// </summary>
    /// <returns></returns>
    public ISpecialCommandDeterminer GetSpecialCommandDeterminer()
    {
        // Returns the same instance created in the constructor on every call, so callers share it.
        return m_SpecialCommandDeterminer;
    }
}
