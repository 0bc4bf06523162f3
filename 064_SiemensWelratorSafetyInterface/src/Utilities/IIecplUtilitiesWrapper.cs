using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;

namespace Siemens.Welrator.Safety.Interface.Utilities
{
    /// <summary>
    /// An interface for the AAIS <code>IecplUtilitiesWrapper</code> class wrapper.
    /// To be implemented by clients who want to wrap the <code>IecplUtilitiesWrapper</code> class for testing purpose.
    /// </summary>
    public interface IIecplUtilitiesWrapper
    {
        /// <summary>
        /// Returns the corresponding <see cref="IBusinessLogicObject"/> of a <see cref="ICoreObject"/>.
        /// </summary>
        /// <param name="block">The <see cref="ICoreObject"/>.</param>
        /// <returns>The corresponding <see cref="IBusinessLogicObject"/> of a <see cref="ICoreObject"/></returns>
        IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block);
        
        /// <summary>
        /// Indicates whether the block is a CPU program block belonging to a classic PLC device.
        /// </summary>
        /// <param name="block">block to be verified</param>
        /// <returns>True if block is a CPU program block belonging to a classic PLC device</returns>
        bool IsClassicPLC(ICoreObject block);

        /// <summary>
        /// Indicates whether the block is a CPU program block belonging to a PLUS PLC device.
        /// </summary>
        /// <param name="block">block to be verified</param>
        /// <returns>True if block is a CPU program block belonging to a PLUS PLC device</returns>
        bool IsPlusPLC(ICoreObject block);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeCardReader.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns><code>true</code> if the scopeObject equals IecplUtilities.ScopeCardReader</returns>
        bool IsScopeCardReader(ICoreObject scopeObject);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeLifeList.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns><code>true</code> if the scopeObject equals IecplUtilities.ScopeLifeList</returns>
        bool IsScopeLifeList(ICoreObject scopeObject);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeMemoryCard.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns><code>true</code> if the scopeObject equals IecplUtilities.ScopeMemoryCard</returns>
        bool IsScopeMemoryCard(ICoreObject scopeObject);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeMicroMemoryCard.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns>
        ///   <code>true</code> if the scopeObject equals IecplUtilities.ScopeMicroMemoryCard
        /// </returns>
        bool IsScopeMicroMemoryCard(ICoreObject scopeObject);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeOffline.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns>
        ///   <code>true</code> if the scopeObject equals IecplUtilities.ScopeOffline
        /// </returns>
        bool IsScopeOffline(ICoreObject scopeObject);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeOffline.
        /// </summary>
        /// <param name="scopeWorkingContext">The working context which belongs to the scope object</param>
        /// <returns>
        ///   <code>true</code> if the scopeObject equals IecplUtilities.ScopeOffline
        /// </returns>
        bool IsScopeOffline(IWorkingContext scopeWorkingContext);

        /// <summary>
        /// Returns <code>true</code> if the scopeObject equals IecplUtilities.ScopeSDCard.
        /// </summary>
        /// <param name="scopeObject">The scopeObject</param>
        /// <returns>
        ///   <code>true</code> if the scopeObject equals IecplUtilities.ScopeSDCard
        /// </returns>
        bool IsScopeSDCard(ICoreObject scopeObject);

        /// <summary>
        /// Returns an <see cref="IDisposable" /> wrapper for the <paramref name="action" /> that should be called when the
        /// wrapper is disposed.
        /// </summary>
        /// <param name="action">
        /// The <see cref="Action" /> that should be called when the are no longer used resources must be released
        /// </param>
        /// <returns>
        /// An <see cref="IDisposable" /> wrapper for the  <paramref name="action" /> that should be called when the wrapper is
        /// disposed
        /// </returns>
        /// <exception cref="ArgumentNullException">action</exception>
        IDisposable OnDisposeDo(Action action);

        /// <summary>
        /// Returns an <see cref="IDisposable" /> wrapper for the nothing when the wrapper is disposed.
        /// </summary>
        /// <returns>
        /// An <see cref="IDisposable" /> wrapper for a  action that should be called when the wrapper is
        /// disposed. In this case the action is a noop.
        /// </returns>
        IDisposable OnDisposeDoNoting();
    }
}
