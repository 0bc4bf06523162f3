using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Interface to the Brivobex action context.
    /// </summary>
    [PublicUse]
    public interface IActionContext
    {
        /// <summary>
        /// Gets the description of this context.
        /// </summary>
        string Description{get;}
        /// <summary>
        /// RootContext
        /// </summary>
        IActionContext RootContext { get; }
        /// <summary>
        /// Parent context
        /// </summary>
        IActionContext Parent { get;}
        /// <summary>
        /// Previous context
        /// </summary>
        IActionContext Previous { get;}
        /// <summary>
        /// Add an service at runtime
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        void AddService<T>(T service) where T : class;
        /// <summary>
        /// Add an disposable service at runtime
        /// </summary>
        void AddService(IDisposable service);
        /// <summary>
        /// Get the service of the type
        /// </summary>
        /// <typeparam name="T">The type to return.</typeparam>
        T GetService<T>() where T : class;
    }
}
