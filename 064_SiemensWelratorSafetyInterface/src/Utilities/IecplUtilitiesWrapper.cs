/*
 * Holds no state: every method except the two disposal helpers passes its argument unchanged to
 * the IecplUtilities method of the same name and returns that result. Behaviour on null or
 * unexpected objects is therefore the static method's own. The disposal helpers build their
 * disposables through CommonExtensions.OnDispose.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Extensions;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Wraps the PLC languages' <code>IecplUtilities</code> static class behind <see cref="IIecplUtilitiesWrapper"/>;
    /// callers take the one instance from <see cref="GetInstance"/>.
    /// </summary>
    public class IecplUtilitiesWrapper : IIecplUtilitiesWrapper
    {
        /// <summary>
        /// Created once by the static initializer; the class has no instance fields, so this one
        /// object can be handed to every caller.
        /// </summary>
        private static readonly IecplUtilitiesWrapper s_Instance = new IecplUtilitiesWrapper();

        public static IIecplUtilitiesWrapper GetInstance()
        {
            return s_Instance;
        }

        public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
        {
            return IecplUtilities.GetBusinessLogicBlock(block);
        }

        public bool IsClassicPLC(ICoreObject block)
        {
            return IecplUtilities.IsClassicPLC(block);
        }

        public bool IsPlusPLC(ICoreObject block)
        {
            return IecplUtilities.IsPlusPLC(block);
        }

        public bool IsScopeCardReader(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeCardReader(scopeObject);
        }

        public bool IsScopeLifeList(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeLifeList(scopeObject);
        }

        public bool IsScopeMemoryCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeMemoryCard(scopeObject);
        }

        public bool IsScopeMicroMemoryCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeMicroMemoryCard(scopeObject);
        }

        public bool IsScopeOffline(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeOffline(scopeObject);
        }

        /// <summary>
        /// Same test as the overload above, but on a working context instead of an object of the
        /// scope.
        /// </summary>
        public bool IsScopeOffline(IWorkingContext scopeWorkingContext)
        {
            return IecplUtilities.IsScopeOffline(scopeWorkingContext);
        }

        public bool IsScopeSDCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeSDCard(scopeObject);
        }

        /// <summary>
        /// A null action is refused here with ArgumentNullException before it reaches
        /// OnDispose.Invoke. The disposable that Invoke returns goes straight to the caller.
        /// </summary>
        public IDisposable OnDisposeDo(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return CommonExtensions.OnDispose.Invoke(action);
        }

        /// <summary>
        /// Returns OnDispose.DoNothing's disposable, so a caller can use the same using block
        /// whether or not it has an action.
        /// </summary>
        public IDisposable OnDisposeDoNoting()
        {
            return CommonExtensions.OnDispose.DoNothing();
        }
    }
}
