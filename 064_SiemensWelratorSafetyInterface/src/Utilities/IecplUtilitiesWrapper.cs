using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// Wraps the <code>IecplUtilities</code> class of the PLC languages behind <see cref="IIecplUtilitiesWrapper"/>.
    /// </summary>
    public sealed class IecplUtilitiesWrapper : IIecplUtilitiesWrapper
    {
        private static readonly IIecplUtilitiesWrapper s_Instance = new IecplUtilitiesWrapper();

        private IecplUtilitiesWrapper()
        {
        }

        /// <summary>
        /// Returns the single instance of the wrapper.
        /// </summary>
        public static IIecplUtilitiesWrapper GetInstance()
        {
            return s_Instance;
        }

        /// <inheritdoc />
        public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
        {
            return IecplUtilities.GetBusinessLogicBlock(block);
        }

        /// <inheritdoc />
        public bool IsClassicPLC(ICoreObject block)
        {
            return IecplUtilities.IsClassicPLC(block);
        }

        /// <inheritdoc />
        public bool IsPlusPLC(ICoreObject block)
        {
            return IecplUtilities.IsPlusPLC(block);
        }

        /// <inheritdoc />
        public bool IsScopeCardReader(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeCardReader(scopeObject);
        }

        /// <inheritdoc />
        public bool IsScopeLifeList(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeLifeList(scopeObject);
        }

        /// <inheritdoc />
        public bool IsScopeMemoryCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeMemoryCard(scopeObject);
        }

        /// <inheritdoc />
        public bool IsScopeMicroMemoryCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeMicroMemoryCard(scopeObject);
        }

        /// <inheritdoc />
        public bool IsScopeOffline(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeOffline(scopeObject);
        }

        /// <inheritdoc />
        public bool IsScopeOffline(IWorkingContext scopeWorkingContext)
        {
            return IecplUtilities.IsScopeOffline(scopeWorkingContext);
        }

        /// <inheritdoc />
        public bool IsScopeSDCard(ICoreObject scopeObject)
        {
            return IecplUtilities.IsScopeSDCard(scopeObject);
        }

        /// <inheritdoc />
        public IDisposable OnDisposeDo(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            return new OnDisposeDo(action);
        }

        /// <inheritdoc />
        public IDisposable OnDisposeDoNoting()
        {
            return new OnDisposeDo(null);
        }
    }
}
