using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.Internal;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <class_purpose>
    /// Generic base class for ANY context-specific implementation: contexts which
    /// are identified by their type
    /// </class_purpose>
    public abstract class ActionContext<T> : ActionContext where T: ActionContext
    {
        /// <summary>
        /// Whether a context of this type is currently active; if not, do not call 
        /// GetActiveContext()
        /// </summary>
        public static bool IsActive => ActionContext.IsActive<T>();

        /// <summary>
        /// Return the currently active context of this type; null if no such context is active
        /// </summary>
        public static T TryGetActiveContext() => ActionContext.TryGetActiveContext<T>();

        /// <summary>
        /// Return the currently active context of this type; throws InvalidOperation Exception if no such context is active
        /// </summary>
        public static T GetActiveContext() => ActionContext.GetActiveContext<T>();

        /// <summary>
        /// Registers under the concrete type unless a different registration type is given, which
        /// is how lookups by T find it.
        /// </summary>
        protected ActionContext(string description = null, Type typeToRegister = null) : base(description, typeToRegister ?? typeof(T)) { }
    }

    /// <summary>
    /// Registers under the interface, so lookups go through TInterface and any active context
    /// implementing it can match, cast to T.
    /// </summary>
    public abstract class ActionContextOfInterface<T, TInterface> : ActionContext where T : ActionContext where TInterface : class, IActionContext
    {
        public static bool IsActive => ActionContext.TryGetActiveContextViaInterface<TInterface, T>() != null;

        public static T TryGetActiveContext() => ActionContext.TryGetActiveContextViaInterface<TInterface, T>();

        /// <summary>
        /// Unlike TryGetActiveContext, an inactive context is an error here.
        /// </summary>
        public static T GetActiveContext() => TryGetActiveContext() ?? throw new InvalidOperationException("Context " + typeof(TInterface).Name + " is not active");

        protected ActionContextOfInterface(string description = null) : base(description, typeof(TInterface)) { }
    }
}
