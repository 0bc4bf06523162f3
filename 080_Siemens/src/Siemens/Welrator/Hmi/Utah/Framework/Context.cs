#region Using directives

using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel.Design;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Threading;
using System.Globalization;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
#endregion

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// A Context object is the implementation of the <see cref="IContext"/> interface. 
	/// Each project node in the <see cref="Workspace"/> owns such a object as context for 
	/// the corresponding project subtree. Context object is one way to realize the parent/child
	/// relationship of project nodes in the <see cref="Workspace"/>. It is based on <see cref="ServiceContainer"/>.
	/// </summary>
	/// <example>
	/// The example shows how to get a <see cref="IContext"/> object from a project node and how to put a <see cref="IHmiObject"/> into the context
	/// of project.
	/// </example>
	/// <code>
	/// if(this.IsData)
	/// {
	///    // Get the current context
	///    <![CDATA[IContext curContext = this.Context as IContext;]]>
	///    if (curContext != null)
	///    {
	///       <![CDATA[IHmiObject currentVariable = curContext.Parent.GetService(typeof(IHmiObject)) as IHmiObject;]]>
	///   }
	/// }
	/// </code>
	/// <seealso cref="ServiceContainer"/>
	/// <seealso cref="IContext"/>
	/// <seealso cref="IHmiObject"/>
	/// <seealso cref="Workspace"/>
	[UtahSerializable]
	public class Context : ServiceContainer , IContext 
	{
		#region member variables

		/// <summary>
		/// Contains services being created at the moment (see <see cref="ServiceCreatorStates"/>).
		/// </summary>
		private IDictionary serviceCreatorStates;

		#endregion
		#region public constructor

		/// <summary>
		/// A Context object implements <see cref="IContext"/>.
		/// A context object can be child of another context object.
		/// </summary>
		/// <param name="parent">The parent of this context object can be another Context object (<see cref="IContext"/>) that belongs to a <see cref="IHmiObject">IHmiDataSubTree object</see>.
		/// In this case the target data object where the new context object should belong to is also given as parameter (<paramref name="project"/>).
		/// </param>
		/// <param name="project">Another parameter is the <see cref="IHmiObject">data tree</see> the new <see cref="IContext">context object</see> belongs to.
		/// 	<br>If he parameter is <b>null</b> the data object is already given by the given <paramref name="parent"/>.</br>
		/// </param>
		public Context(IContext parent, IHmiObject project) : base((IUtahServiceContainer)parent)
		{
			// The base cast requires a non-null parent to implement IUtahServiceContainer;
			// otherwise the constructor throws InvalidCastException.
			this.contextLocalStorage = new Hashtable();
			this.Project = project;
            // Registering itself lets GetService(typeof(IContext)) on this container return this
            // context.
            this.AddService(typeof(IContext), this, false);
        }
		#endregion

        #region private variables

		/// <summary>
		/// context local storage table, collect all <br>ContextStorage</br> added to this context,
		/// warning: <br>ContextStorage</br> can only contain in one context, if a <br>ContextStorage</br> belong to one context,
		/// add to another context will throw exception!
		/// </summary>
		private IDictionary contextLocalStorage;

		/// <summary>
		/// internal counter, used only for generate the internal context storage name: INTERNAL_CS_PREFIX + counter.
		/// </summary>
		private uint internalCounter;

		/// <summary>
		/// prefix for internal context local storage name.
		/// </summary>
		private const string INTERNAL_CS_PREFIX = "#!ICLS_";

		/// <summary>
		/// Synchronization object for storage name operations.
		/// </summary>
		[NonSerialized]
		private ReaderWriterLock syncRoot = new ReaderWriterLock();

        #endregion

        #region public properties

		/// <summary>
		/// If the context object is the context of a snapin returns true.
		/// </summary>
		public virtual bool IsSnapinContext
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// If the context object is a project context returns true.
        /// <br>If this object is a child context object and so already owned by a parent context object or other host project is also a project context.</br>
        /// </summary>
        public virtual bool IsProjectContext
        {
            get
            {
                // Any context with a parent counts as a project context. Only a root returns false
                // here, unless a derived type overrides this.
                return (this.Parent != null);
            }
        }

        /// <summary>
        /// The HmiObject belongs to this Context
        /// </summary>
        public IHmiObject Project { get; private set; }


        /// <summary>
        /// Returns the parent context (for context hierarchy only)
        /// </summary>
        public IContext Parent => base.Parent as IContext;

        /// <summary>
        /// Gets an indication if a project is available and opened.
        /// </summary>
        public bool IsProjectOpened
        {
            get
            {
                // Project must implement IContextSupport; any other IHmiObject here makes the cast
                // throw InvalidCastException.
                return (this.Project != null && ((Siemens.Welrator.Hmi.Utah.Project.IContextSupport)this.Project).IsOpened);
            }
        }

        /// <summary>
        /// Gets an indication if a project is available and created new in last application run.
        /// </summary>
        public bool IsProjectNewCreated
        {
            get
            {
                return (this.Project != null && ((Siemens.Welrator.Hmi.Utah.Project.IContextSupport)this.Project).IsNewCreated);
            }
        }

        /// <summary>
        /// Gets the target type of the currently loaded project.
        /// </summary>
		public Siemens.Welrator.Hmi.Utah.Common.Base.ProjectTargets ProjectTarget
		{
			get
			{
				// A project that does not implement IHmiProject is treated like no project.
				Project.IHmiProject project = this.Project as Project.IHmiProject;
				if (project == null)
				{
					return ProjectTargets.None;
				}

				return project.ProjectTarget;
			}
		}

        /// <summary>
        /// Gets the purpose of the currently loaded project.
        /// </summary>
		public string ProjectPurpose
		{
			get
			{
				Project.IHmiProject project = this.Project as Project.IHmiProject;
				if (project == null)
				{
					return null;
				}

				return project.ProjectPurpose;

			}
		}
        #endregion

        #region public functions

        /// <summary>
        /// Returns the version of this manager
        /// </summary>
        /// <returns>if successfull returns a <see cref="Siemens.Welrator.Hmi.Utah.Common.Base.IVersionInfo">IVersionInfo object</see> else null, if it is impossible to determine the version</returns>
        public IVersionInfo GetVersion()
        {
            var actualContext = GetService(typeof(IConfiguration)) as IConfiguration;
            // Null when no IConfiguration service is reachable from this container.
            if (actualContext == null) { return null; }
            return actualContext.VersionInfo;
        }

		#endregion

        #region IContext members
		/// <summary>
		/// Create a new instance of <see cref="IContextStorage"/>.
		/// </summary>
		/// <param name="name">The name of the new context storage used to identify context storage. This parameter must not be null or empty.
		/// Warning: starts with '#!ICLS_' is reserved.</param>
		/// <returns>The new created <see cref="IContextStorage"/> object.</returns>
		/// <exception cref="ArgumentException">Thrown if <param name="name"></param> is null or empty.</exception>
		public IContextStorage CreateContextStorage(string name)
		{
			this.syncRoot.AcquireWriterLock(Timeout.Infinite);
			
            try
			{
				IContextStorage ret = new ContextStorage(name, this);
				// Hashtable.Add throws ArgumentException for a name already in this context and
				// ArgumentNullException for null. The storage built above is then not registered.
				this.contextLocalStorage.Add(name, ret);
				return ret;
			}
			finally
			{
				this.syncRoot.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Create an internal context storage object.
		/// This type storage will care about the disposing operation, caller does not hold any internal reference,
		/// if you want to share the internal context storage or store in some place, please use <see cref="GetContextStorage(string)"/> instead.
		/// </summary>
		/// <returns>The new created <see cref="IContextStorage"/> object.</returns>
		public IContextStorage GetContextStorage()
		{
			// The writer lock is reentrant, so the nested ExistsContextStorage and
			// CreateContextStorage calls below run on this thread without blocking.
			this.syncRoot.AcquireWriterLock(Timeout.Infinite);
			
            try
			{
				string name;
				// Invariant culture keeps the generated name independent of the current culture,
				// e.g. counter 3 gives "#!ICLS_3".
				name = INTERNAL_CS_PREFIX + this.internalCounter.ToString(CultureInfo.InvariantCulture);

				// make sure this name not exists in current context
				while (ExistsContextStorage(name))
				{
					internalCounter = internalCounter + 1;
					name = INTERNAL_CS_PREFIX + this.internalCounter.ToString(CultureInfo.InvariantCulture);
				}
				
                // The counter moves past the chosen name, so the next call starts one higher.
                // Names already taken, including ones a caller created with this prefix, are
                // skipped by the loop above.
                internalCounter = internalCounter + 1;
				
                return CreateContextStorage(name);
			}
			finally
			{
				this.syncRoot.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Get the context local storage from cache (in this context only).
		/// </summary>
		/// <param name="name">name of context local storage.</param>
		/// <returns>if cached in this context return the storage, otherwise create it in this context and return it.</returns>
		/// <exception cref="ArgumentException">Thrown if the parameter <param name="name"></param> is null or empty.</exception>
		public IContextStorage GetContextStorage(string name)
		{
			return GetContextStorage(name, false);
		}

		/// <summary>
		/// Get the context local storage from cache.
		/// </summary>
		/// <param name="name">name of context local storage.</param>
		/// <param name="checkParent">indicate if should found the context local storage from outside (parent)</param>
		/// <returns>if cached return the storage, otherwise create it and return, never return <br>null</br></returns>
		/// <exception cref="ArgumentException">Thrown if the parameter <param name="name"></param> is null or empty.</exception>
		public IContextStorage GetContextStorage(string name, bool checkParent)
		{
			this.syncRoot.AcquireReaderLock(Timeout.Infinite);
			IContextStorage ret;
			
            try
			{
				// The Hashtable indexer returns null for an unknown name and throws
				// ArgumentNullException for a null name.
				ret = this.contextLocalStorage[name] as IContextStorage;

				if (ret == null)
				{
					// A storage found in an ancestor is returned as is. It stays owned by that
					// ancestor and is not cached here. This context's reader lock is held while
					// the parent's lock is taken.
					if (checkParent && this.Parent != null && this.Parent.ExistsContextStorage(name, true))
					{
						ret = this.Parent.GetContextStorage(name, true);
					}
					
                    if (ret == null)
					{
						// On a miss the storage is created in this context, never in the parent.
						// The reader lock is upgraded for the insert.
						LockCookie cookieWrite = this.syncRoot.UpgradeToWriterLock(Timeout.Infinite);
						
                        try
						{
							ret = this.contextLocalStorage[name] as IContextStorage;
							if (ret == null)
							{
								ret = new ContextStorage(name, this);
								this.contextLocalStorage.Add(name, ret);
							}
						}
						finally
						{
							// Downgrading restores the reader lock, so the outer ReleaseReaderLock
							// stays balanced.
							this.syncRoot.DowngradeFromWriterLock(ref cookieWrite);
						}
					}
				}
			}
			finally
			{
				this.syncRoot.ReleaseReaderLock();
			}

			return ret;
		}

		/// <summary>
		/// Check if the storage with the given name exists in current context.
		/// </summary>
		/// <param name="name">name of context local storage.</param>
		/// <returns>return TRUE, if the storage with given name already exists.</returns>
		/// <exception cref="ArgumentException">Thrown if the parameter <param name="name"></param> is null.</exception>
		public bool ExistsContextStorage(string name)
		{
			return ExistsContextStorage(name, false);
		}

		/// <summary>
		/// Check if the storage with the given name exists in current context.
		/// </summary>
		/// <param name="name">name of context local storage.</param>
		/// <param name="checkParent">indicate if should found the context local storage from outside (parent)</param>
		/// <returns>return TRUE, if the content storage with given name already exists.</returns>
		/// <exception cref="ArgumentException">Thrown if the parameter <param name="name"></param> is null.</exception>
		public bool ExistsContextStorage(string name, bool checkParent)
		{
			this.syncRoot.AcquireReaderLock(Timeout.Infinite);
			bool ret = false;

			try
			{
				// The local lock is released before asking the parent, so no parent lock is taken
				// while this one is held.
				ret = this.contextLocalStorage.Contains(name);			
			}
			finally
			{
				this.syncRoot.ReleaseReaderLock();
			}

			if (!ret && checkParent && this.Parent != null)
			{
				ret = this.Parent.ExistsContextStorage(name, true);
			}

			return ret;
		}

		/// <summary>
		/// Removes the context storage object from this context.
		/// The removed storage is detached from its name and from this context.
		/// </summary>
		/// <param name="name">name of context local storage.</param>
		/// <exception cref="ArgumentException">Thrown if the parameter <param name="name"></param> is null.</exception>
		public void DeleteContextStorage(string name)
		{
			this.syncRoot.AcquireWriterLock(Timeout.Infinite);
			
            try
			{
				// The table only ever receives ContextStorage instances from this class, so the
				// cast finds every entry. An unknown name is ignored.
				ContextStorage ctx = this.contextLocalStorage[name] as ContextStorage;
				if (ctx != null)
				{
					// Name and context are cleared together under the storage's own lock. Deleting
					// the same instance again then does nothing, because its Name and Context are
					// null.
					ctx.syncRoot.AcquireWriterLock(Timeout.Infinite);
					
                    try
					{
						ctx.name = null;
						ctx.associatedContext = null;
					}
					finally
					{
						ctx.syncRoot.ReleaseWriterLock();
					}
					this.contextLocalStorage.Remove(name);
				}
			}
			finally
			{
				this.syncRoot.ReleaseWriterLock();
			}
		}

		/// <summary>
		/// Removes the given context storage instance from the context it belongs to,
		/// even if that is an outside context.
		/// </summary>
		/// <param name="contextStorage">instance of context storage.</param>
		public void DeleteContextStorage(IContextStorage contextStorage)
		{
			// Deletion goes to the context that owns the storage, which may be an ancestor of this
			// one. A storage already detached is ignored.
			IContext ctx = contextStorage.Context;
			if (ctx != null)
			{
				string name = contextStorage.Name;
				if (name != null)
				{
					ctx.DeleteContextStorage(name);
				}
			}
		}

		/// <summary>
		/// Checks if the given instance of <see cref="IContext"/> is equal to the current instance.
		/// </summary>
		/// <param name="otherContext">Another instance of <see cref="IContext"/> which should be checked for equivalence with the current instance.</param>
		/// <returns>If the given <paramref name="otherContext"/> is equivalent to the current instance <b>true</b> is returned else <b>false</b>.</returns>
		public virtual bool IsEquivalent(IContext otherContext)
		{
			// Reference equality; a SnapInContext also counts when its ManagerContext is this
			// instance.
			bool isEquivalent = this == otherContext;
			if (!isEquivalent && otherContext is SnapInContext)
			{
				isEquivalent = (this == ((SnapInContext)otherContext).ManagerContext);
			}
			return isEquivalent;
		}

		/// <summary>
		/// Get the <see cref="MemoryMonitor" />.
		/// </summary>
		public IMemoryMonitor MemoryMonitor
		{
			get
			{
				return Siemens.Welrator.Hmi.Utah.Framework.MemoryMonitor.Instance;
			}
		}
		#endregion

		#region IUtahServiceContainer members

		/// <summary>
		/// Table used to get access to the services being created at the moment.
		/// </summary>
		public override IDictionary ServiceCreatorStates
		{
			get
			{
				// Created on first access.
				if (this.serviceCreatorStates == null)
					this.serviceCreatorStates = new Hashtable();
				return this.serviceCreatorStates;
			}
		}

		/// <summary>
		/// The context itself is the context.
		/// </summary>
		public override IContext TheContext
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Unregisters the current context only in case of a project context so that the memory monitor will no longer monitor its working set.
		/// Releases the project and the context local storage table.
		/// </summary>
		public override void Detach()
		{
			// This must run before Project is cleared: ProjectTarget returns None once Project is
			// null, and the unregister would be skipped.
			if (!this.IsSnapinContext && ProjectTargets.Simulation == this.ProjectTarget)
			{
				Siemens.Welrator.Hmi.Utah.Framework.MemoryMonitor.Instance.UnregisterContext(this);
			}
			base.Detach();
			this.Project = null;
			// Any storage method called after Detach throws NullReferenceException on the null
			// table.
			this.contextLocalStorage = null;
		}

		#endregion
	}
}
