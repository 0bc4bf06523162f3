using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// This class represents a Context stack visitable from the current thread.  It provides a static <see cref="Current"/>
    /// variable to let client visit the current context/
    /// <para>
    /// The class is abstract and should have derived to implements a given context.  For a context <c>C</c>, an instance
    /// is active as soon as its constructor has been run and until its <see cref="Dispose()"/> method is called.
    /// While the instance of <c>C</c> is active, it is the value of 
    /// <see cref="Current"/> and we can retrieve any instance of this 
    /// context using <see cref="TryGetActiveContext{T}"/> (which returns the latest active instance of the class).
    /// </para>
    /// </summary>
    public abstract class ActionContext : IActionContext, IDisposable
    {
        // Each thread has its own set of context (so here is static)
        // plus, each context is associated to a given type, so we are creating an entry
        // for each type.
        [ThreadStatic]
        static PEDictionary<Type, object> s_Contexts;

        //
        // A dictionary entry that is dedicated to current action context is made ready to
        // shortcut a bit the lookup.
        static readonly Type s_CurrentKeyType = typeof(ActionContext); 

        /// <summary>
        /// Lazily created by the DisposingBag property and keyed by the full name of a service's
        /// type. It is disposed when the context ends and reset to null.
        /// </summary>
        DisposingBag<string> m_DisposingBag;
        /// <summary>
        /// Services from AddService(IDisposable), disposed in the order they were added when the
        /// context ends. A service added twice is disposed twice.
        /// </summary>
        List<IDisposable> m_ServicesToDispose;

        /// <summary>
        /// Returns the current context.  Equivalent of static <see cref="Current"/> is the most base class that is
        /// <see cref="ActionContext"/> and therefore portable in every subtype.
        /// We can also specify the kind of context we are looking for using <see cref="TryGetActiveContext{T}"/> static method.
        /// </summary>
        public static ActionContext Current { get { return TryGet<ActionContext>(s_Contexts, s_CurrentKeyType); } }

        /// <summary>
        /// The Root context.  It's the one that started the whole thing.  Sometimes dialog starts a context and the
        /// root context should be considered logically the context that contains the index to open elements.
        /// In practice, this is useful when we have successive openings of sub window / error window
        /// </summary>
        public static ActionContext Root
        {
            get
            {
                // With no active context on this thread, Root is null instead of throwing.
                ActionContext current = Current;
                return current != null ? current.RootContext : null;
            }
        }

        /// <inheritdoc />
        public ActionContext RootContext { get; }

        /// <inheritdoc />
        public ActionContext Parent { get; }

        /// <inheritdoc />
        public ActionContext Previous { get; }

        /// <inheritdoc />
        IActionContext IActionContext.RootContext { get { return RootContext;  } }

        /// <inheritdoc />
        IActionContext IActionContext.Parent { get { return Parent; } }

        /// <inheritdoc />
        IActionContext IActionContext.Previous { get { return Previous; } }

        /// <summary>
        /// Returns a context of class T if this context is currently active (meaning it exists above the last entry in the API)
        /// </summary>
        /// <returns></returns>
        public static T TryGetActiveContext<T>() where T : ActionContext
        {
            // Null when this thread has never created a context or nothing is registered under T.
            return TryGet<T>(s_Contexts, typeof(T));
        }

        /// <summary>
        /// Returns a context of class T.  The context must be currently active.  If not, an
        /// <see cref="InvalidOperationException"/> is thrown.
        /// </summary>
        public static T GetActiveContext<T>() where T : ActionContext
        {
            T context = TryGetActiveContext<T>();
            if (context != null)
                return context;
            throw new InvalidOperationException("Context " + typeof(T).Name + " is not active");
        }

        /// <summary>
        /// Answers whether the context of <c>classT</c> type is <b>active</b>.
        /// <para>
        /// A context is active if the context has been created but not disposed, and by extension
        /// the context is the most enclosing one of its type.
        /// </para> 
        /// </summary>
        public static bool IsActive<T>() where T : ActionContext
        {
            // Only the key is checked, so a context registered under a different TypeToRegister is
            // not found by its actual type.
            var dict = s_Contexts;
            return dict != null && dict.ContainsKey(typeof(T));
        }

        /// <summary>
        /// An enumerator providing action context in the stack.
        /// Warning: the is not the context hierarchy as we are also taking into account consecutive same context.
        /// </summary>
        public static IEnumerable<string> ActionStack
        {
            get
            {
                // Walks from the innermost context up through Parent, then reverses so the root
                // comes first. With root A and child B the result is "ActionContext(A)",
                // "ActionContext(B)".
                var l = new List<string>(8);
                for (var ctx = Current;  ctx != null;  ctx = ctx.Parent)
                    l.Add(ctx.ToString());
                l.Reverse();
                return l;
            }
        }

        /// <summary>
        /// A description of the context
        /// </summary>
        public string Description { get; }
        public Type TypeToRegister { get; }

        /// <inheritdoc />
        public DisposingBag<string> DisposingBag => m_DisposingBag ?? (m_DisposingBag = new DisposingBag<string>());

        /// <inheritdoc />
        public void AddService<T>(T service) where T : class
        {
            // The key is the static type argument, not the runtime type. AddService<IFoo>(x) and
            // AddService<Foo>(x) make two separate entries.
            var serviceName = typeof(T).FullName;
            if (DisposingBag.TryGetValue(serviceName, out var existingService))
            {
                // Every service stored as IDisposable shares one key, so replacing one would
                // silently drop an unrelated service.
                if (typeof(T) == typeof(IDisposable))
                    throw new InvalidOperationException("Replacing a IDisposable by another IDisposable: a unique type is required");
                (existingService as IDisposable)?.Dispose();
            }
            DisposingBag[serviceName] = service;
        }

        /// <inheritdoc />
        public virtual T GetService<T>() where T : class
        {
            object res = null;
            // Reads the field instead of the property, so a lookup never creates an empty bag.
            // Returns null when the service is absent.
            m_DisposingBag?.TryGetValue(typeof(T).FullName, out res);
            return (T)res;
        }

        /// <summary>
        /// Services added here have no key and are never looked up again. Each one is only released
        /// when the context ends.
        /// </summary>
        public void AddService(IDisposable service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            if (m_ServicesToDispose == null)
                m_ServicesToDispose = new List<IDisposable>();
            m_ServicesToDispose.Add(service);
        }

        /// <summary>
        /// Creates a new action context that is sub-context of <see cref="Current"/> context (unless this is the 
        /// first instance and in this case, we consider that it is also the root).
        /// </summary>
        /// <param name="description">desription as string that is stored in context; if description is not passed, type name is taken as description</param>
        /// <param name="typeToRegister">can be used to register the context under a different type as the actual type of the context; if type is not passed, the actual type is taken</param>
        protected ActionContext(string description = null, Type typeToRegister = null)
        {
            // Defaults to the class name, which ToString shows, e.g. "ActionContext(MyContext)".
            Description = description ?? GetType().Name;
            TypeToRegister = typeToRegister ?? GetType();

            var dict = s_Contexts;
            if (dict == null)
                dict = s_Contexts = new PEDictionary<Type, object>();
            
            // An empty dictionary means no context is active on this thread, so this one is the
            // root and Parent and Previous stay null.
            if (dict.Count == 0)
            {
                RootContext = this;
            }
            else
            {
                // Parent is the innermost context of any type. Previous is the innermost one
                // registered under the same TypeToRegister, and it is put back when this context
                // is disposed.
                Parent = Current;
                RootContext = Parent.RootContext;
                // This must be read before TypeToRegister is overwritten with this instance below.
                Previous = TryGet<ActionContext>(dict, TypeToRegister);
            }
            // unique element s.t. current context C will be visited in O(1).  I keep the stack unchanged here, in ctor only
            dict[s_CurrentKeyType]=this;
            // Register this type: this is useful for looking for a given context
            dict[TypeToRegister]=this;
        }

        #region IDisposable

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Disposes the services held by the context and unregisters the context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Unregistering only happens on explicit Dispose; the finalizer path leaves the
            // thread's registrations alone.
            if (!disposing)
                return;
            
            // Services are released while this context is still Current, so their Dispose can
            // still reach it.
            m_DisposingBag?.Dispose();
            m_DisposingBag = null;

            if (m_ServicesToDispose != null)
            {
                foreach (var service in m_ServicesToDispose)
                {
                    service.Dispose();
                }
                m_ServicesToDispose = null;
            }

            // If I am the last context to dispose, we clear all the dict
            var dict = s_Contexts;
            // Contexts must be disposed in reverse order of creation. Disposing the root clears
            // every registration on the thread, including nested contexts that are still open.
            if (Parent == null)
            {
                // Leaving the dictionary empty is what makes the next context constructed on this
                // thread a root.
                dict.Clear();
            }
            else
            {
                // restore the context to parent
                dict[s_CurrentKeyType]=Parent;

                // Restore type by unregistering current, registering previous
                // The idea is that we consider that the most enclosing context of a given type
                // is the one that is registered.  
                //
                // Note that we can have several  classes that are derived from this class, so we will
                // register them under different types.
                ReplaceContext(TypeToRegister, Previous);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "ActionContext(" + Description + ")";
        }

        /// <summary>
        /// Replace a context by a new one.  This is used internally and to specialize a type.
        /// </summary>
        /// <param name="t">type of the context to replace.  This is not the actual type of context (which may differ)
        /// but the type that is used to register the context</param>
        /// <param name="newContext">the new context.  If null, the replacement simply remove an entry.  This is not the same
        /// as <see cref="Dispose()"/> which becomes aware that a context is created / dispose which implies a global stack update.</param>
        /// <returns></returns>
        protected static ActionContext ReplaceContext(Type t, ActionContext newContext)
        {
            // Assumes at least one context has been created on this thread; otherwise dict is
            // null.
            var dict = s_Contexts;
            object existing;
            dict.TryGetValue(t, out existing);
            if (newContext != null)
                dict[t] = newContext;
            else
                dict.Remove(t);
            // Returns the context that was registered under t before, or null if there was none.
            return (ActionContext) existing;
        }

        /// <summary>
        /// A null dictionary means this thread never created a context. The as cast gives null when
        /// the stored object is not a T.
        /// </summary>
        static T TryGet<T>(PEDictionary<Type, object> dictionary, Type key) where T : class
        {
            object found = null;
            if (dictionary != null)
                dictionary.TryGetValue(key, out found);
            return found as T;
        }

        #endregion IDisposable

        #region Static helpers

        /// <summary>
        /// Only key presence is tested. A context counts as registered under an interface only if
        /// it passed that type as typeToRegister.
        /// </summary>
        protected static bool IsInterfaceActive<T>() where T : IActionContext
        {
            var dict = s_Contexts;
            return dict != null && dict.ContainsKey(typeof(T));
        }

        /// <summary>
        /// Returns the context that associated to this interface.
        /// Most context will register only under the current interface.  Some context will be also
        /// registered under the context type.
        /// </summary>
        public static T TryGetActiveContextViaInterface<T>() where T : class, IActionContext
        {
            return TryGet<T>(s_Contexts, typeof(T));
        }

        /// <summary>
        /// Returns the context registered under the interface <c>TInterface</c>, knowing that this type
        /// T is using ActionContext.
        /// </summary>
        public static T TryGetActiveContextViaInterface<TInterface, T>() where TInterface : class, IActionContext where T : ActionContext
        {
            // The lookup uses TInterface but the result is cast to T, so it is null when the
            // registered context is not a T.
            return TryGet<T>(s_Contexts, typeof(TInterface));
        }
        #endregion Static helpers
    }
}
