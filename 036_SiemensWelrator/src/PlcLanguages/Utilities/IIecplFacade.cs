/*
 * Gathers the PLC languages' queries on blocks and their scope into one interface. Beyond the
 * business logic, target, navigation and working context scope facades it extends, it adds members
 * that take a core object, browsable element or working context. They answer with a controller
 * target, name, feature set or a yes/no test.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// The PLC languages' facade for names, target information and scopes of their objects
    /// (implemented by IecplUtilitiesFacade).
    /// </summary>
    public interface IIecplFacade : IIecplBusinessLogicFacade, IIecplTargetFacade, IIecplNavigationFacade, IIecplWorkingContextScopeFacade
    {
        IIECPLObject GetIECPLObject(ICoreObject block);

        ICoreObject GetControllerTarget(IBrowsable browsableObject);

        /// <summary>
        /// Overload that also takes a function from a domain context to a core object; the other
        /// two take only the start object.
        /// </summary>
        ICoreObject GetControllerTarget(IBrowsable browsableObject, Func<IDomainContext, ICoreObject> func);

        ICoreObject GetControllerTarget(ICoreObject coreObject);

        ICoreObject GetCoreObjectFromBrowsable(IBrowsable browserElement, bool tryDomainContext);

        ITargetInfoContainer GetTargetInfo(ICoreObject blockOrTarget);

        IFeatureSetProvider GetPlcFeatureSetProvider(ICoreObject blockOrTarget);

        bool IsScopeProject(ICoreObject scopeObject);

        bool IsScopeNotOffline(ICoreObject scopeObject);

        /// <summary>
        /// Overload for a working context rather than a core object.
        /// </summary>
        bool IsScopeNotOffline(IWorkingContext scopeObject);

        string GetAbsoluteName(IIECPLObject iecplObject);

        bool IsInsideLibraryEnvironment(ICoreObject block);

        bool IsScopeLibrary(ICoreObject scopeObject);

        string GetNameWithUnit(IIECPLObject iecplObject);

        /// <summary>
        /// Same signature as the member of IIecplBusinessLogicFacade, so one public method of an
        /// implementing class serves both interfaces.
        /// </summary>
        IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block);

        /// <summary>
        /// The constraint limits T to reference types that implement IBlockBase.
        /// </summary>
        T TryGetBlockBL<T>(ICoreObject block) where T : class, IBlockBase;

        string GetExtendedName(IIECPLObject iecplObject);

        bool IsClassicPLC(ICoreObject block);

        bool IsPlusPLC(ICoreObject block);

        bool IsScopeCardReader(ICoreObject scopeObject);

        bool IsScopeLifeList(ICoreObject scopeObject);

        bool IsScopeMemoryCardFile(ICoreObject scopeObject);

        bool IsWelratorMemoryCardContext(ICoreObject contextObject);
        bool IsScopeOffline(ICoreObject scopeObject);

        bool IsMicroMemoryCardContext(ICoreObject contextObject);

        bool IsMemoryCardContext(ICoreObject contextObject);

        bool IsFailsafeBlock(IBlock block);
    }
}
