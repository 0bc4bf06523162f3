/*
 * Exposes named properties of an owner object to a property grid as adapters, and routes edits
 * through an undoable set-property command. The generic container builds delegate-based
 * PropertyAdapter instances over an aspect of the owner and stores them in the base class's
 * name-keyed SortedList. That list is filled lazily by CreateAdapter on first access, and indexer
 * misses fall back to CreateUdaAdapter. A value set through IPropertyAdapter goes to
 * ExecuteSetProperty, which creates a SetterExecutor; the command processor then calls back into
 * it to assign the value and describe the undo step. RegisterEvents reference-counts subscriptions
 * so that DoRegisterEvents runs only on the first registration and on the last deregistration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

using ComponentModel = System.ComponentModel;

namespace Siemens.Welrator.Lang.Toolbox
{
    /// <summary>
    /// Defines a generic container which selects the property adapter based on a property member name; by converting
    /// the parameter to a string.
    /// </summary>
    [DebuggerDisplay("container={DebuggerInfo}")]
    internal abstract class UiObjectAdapter<TOwner, TOwnerAspect, TPropertyName> 
        : UiObjectAdapterBase
        , System.IServiceProvider
        where TOwner : class
        where TOwnerAspect : class
    {
        /// <summary>
        /// Never null; the constructor rejects a null owner.
        /// </summary>
        private readonly TOwner m_Owner;
        public TOwner Owner
        {
            [DebuggerStepThrough]
            get { return this.m_Owner; }
        }

        protected UiObjectAdapter(TOwner owner)
        {
            if (null == owner)
            {
                throw new System.ArgumentNullException("owner");
            }
            this.m_Owner = owner;
        }

        /// <summary>
        /// The returned string is the dictionary key. By default it is name.ToString(), so an enum
        /// member Length gives key "Length". Overrides must map consistently, because Add and
        /// GetAdapter both go through here.
        /// </summary>
        public virtual string GetPropertyName(TPropertyName name)
        {
            return name.ToString();
        }

        /// <summary>
        /// The default ignores propertyName and casts the whole owner, throwing
        /// InvalidCastException instead of returning null. Overrides can return a different aspect
        /// per property.
        /// </summary>
        public virtual TOwnerAspect GetAspect(TPropertyName propertyName)
        {
            var ret = this.Owner as TOwnerAspect;
            if (null == ret)
            {
                throw new System.InvalidCastException("Could not cast " + this.Owner + " to the interface " + typeof(TOwnerAspect).Name);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the aspect through GetAspect, which may throw, then adds as below.
        /// </summary>
        public PropertyAdapterBase Add<TData>(TPropertyName propertyName, System.Func<TOwnerAspect, TData> getter, System.Action<TOwnerAspect, TData> setter = null)
        {
            return this.Add(this.GetAspect(propertyName), propertyName, getter, setter);
        }

        /// <summary>
        /// The setter is optional. Without one, the adapter reports ReadOnly and any write throws
        /// NotSupportedException. A duplicate key makes the base Add throw.
        /// </summary>
        public PropertyAdapterBase Add<TData>(TOwnerAspect ownerAspect, TPropertyName propertyName, System.Func<TOwnerAspect, TData> getter, System.Action<TOwnerAspect, TData> setter = null)
        {
            if (null == ownerAspect)
            {
                throw new System.ArgumentNullException("ownerAspect");
            }
            if (null == getter)
            {
                throw new System.ArgumentNullException("getter");
            }
            var pa = new PropertyAdapter<TOwner, TOwnerAspect, TPropertyName, TData>(this, ownerAspect, propertyName, getter, setter);
            return this.Add(pa);
        }

        /// <summary>
        /// Converts through GetPropertyName so that the key matches the one used when the adapter
        /// was added.
        /// </summary>
        public PropertyAdapterBase GetAdapter(TPropertyName propertyName)
        {
            string name = this.GetPropertyName(propertyName);
            return this.GetAdapterByString(name);
        }

        /// <summary>
        /// Unlike the indexer, this has no CreateUdaAdapter fallback: a null or unknown name
        /// returns null. Reading PropertyAdapters here can trigger CreateAdapter.
        /// </summary>
        public PropertyAdapterBase GetAdapterByString(string propertyName)
        {
            if (null == propertyName)
            {
                return null;
            }

            PropertyAdapterBase ret;
            this.PropertyAdapters.TryGetValue(propertyName, out ret);
            return ret;
        }

        #region UiObjectAdapterBase members

        protected internal override object PropertyOwner
        {
            get
            {
                return this.Owner;
            }
        }

        #endregion UiObjectAdapterBase members

        #region Diagnostics

        [ExcludeFromCodeCoverage]
        public virtual string DebuggerInfo
        {
            get { return this.Owner.ToString(); }
        }

        #endregion Diagnostics

        #region IServiceProvider members

        /// <summary>
        /// Delegates to the owner if it is an IServiceProvider, otherwise returns null.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            var serviceProvider = this.Owner as System.IServiceProvider;
            if (null != serviceProvider)
            {
                return serviceProvider.GetService(serviceType);
            }

            return null;
        }

        #endregion IServiceProvider members
    }

    /// <summary>
    /// Converts a simple fields to a property. Instances of this class are created by
    /// <see cref="UiObjectAdapter{TOwner,TOwnerCommands,TData}.Add{TFieldType}"/>.
    /// </summary>
    /// <remarks>
    /// Contract:
    /// The owner <see cref="UiObjectAdapterBase"/> simply is expected to give service to the <see cref="IPropertyAdapter"/>
    /// </remarks>
    [DebuggerDisplay("{m_Container.DebuggerInfo}.{m_PropertyName} = {PropertyValue}")]
    internal class PropertyAdapter<TOwner, TOwnerAspect, TPropertyName, TData> 
        : PropertyAdapterBase 
        where TOwner : class 
        where TOwnerAspect : class
    {
        private readonly UiObjectAdapter<TOwner, TOwnerAspect, TPropertyName> m_Container;
        private readonly TOwnerAspect m_OwnerAspect;
        private readonly TPropertyName m_PropertyName;
        private readonly System.Func<TOwnerAspect, TData> m_Getter;
        private readonly System.Action<TOwnerAspect, TData> m_Setter;

        /// <summary>
        /// Performs no null checks of its own; UiObjectAdapter.Add checks the aspect and getter
        /// before constructing.
        /// </summary>
        public PropertyAdapter(UiObjectAdapter<TOwner, TOwnerAspect, TPropertyName> container, 
            TOwnerAspect ownerAspect, 
            TPropertyName propertyName,
            System.Func<TOwnerAspect, TData> getter, 
            System.Action<TOwnerAspect, TData> setter = null)
        {
            this.m_Container = container;
            this.m_OwnerAspect = ownerAspect;
            this.m_PropertyName = propertyName;
            this.m_Getter = getter;
            this.m_Setter = setter;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public UiObjectAdapter<TOwner, TOwnerAspect, TPropertyName> Container
        {
            [DebuggerStepThrough]
            get { return this.m_Container; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TOwnerAspect OwnerAspect
        {
            [DebuggerStepThrough]
            get { return this.m_OwnerAspect; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public TPropertyName PropertyName
        {
            [DebuggerStepThrough]
            get { return this.m_PropertyName; }
        }

        #region PropertyAdapterBase member

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override UiObjectAdapterBase UiObjectAdapterBase
        {
            [DebuggerStepThrough]
            get { return this.m_Container; }
        }

        /// <summary>
        /// Recomputed on every access through the container, so it always equals the key under
        /// which Add stored this adapter.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public override string PropertyNameString
        {
            [DebuggerStepThrough]
            get { return this.Container.GetPropertyName(this.m_PropertyName); }
        }

        public override object PropertyValue
        {
            // The getter runs on every read; nothing is cached.
            get { return this.m_Getter.Invoke(this.OwnerAspect); }
            set
            {
                if (null == this.m_Setter)
                {
                    throw new System.NotSupportedException(
                            "Try to write on ReadOnly attribute " + this.m_PropertyName + ". No setter defined.");
                }

                // The cast throws InvalidCastException for a value that is not TData, and unboxing
                // null into a value-type TData throws NullReferenceException.
                this.m_Setter.Invoke(this.OwnerAspect, (TData)value);

            }
        }


        public override System.Type PropertyType
        {
            get
            {
                return typeof(TData);
            }
        }


        public override bool ReadOnly
        {
            get
            {
                // Read-only exactly when no setter was supplied.
                return this.m_Setter == null;
            }
        }


        #endregion
    }
    
    /// <summary>
    /// Basis class for MRM Container with generic base structure. Implements the concept of a
    /// "Hashtable of adapters".
    /// Derived class adds single PropertyAdapter objects:
    /// <example>
    ///     this.Add(pa [, name]);
    /// </example>
    /// or (with help of smart templates)
    /// <example>
    ///     this.AddTemplateBI(o=>o.T, o=>o.P, t=>t.D),
    /// </example>
    /// for T Types, P Properties and D related members of P.
    /// </summary>
    internal abstract class UiObjectAdapterBase 
        : IPropertyContainer
        , IPropertyContainerExtender
    {
        /// <summary>
        /// Stays null until the first Add or the first read of PropertyAdapters; both create a
        /// SortedList.
        /// </summary>
        private System.Collections.Generic.IDictionary<string, PropertyAdapterBase> m_PropertyAdapters;
        private System.EventHandler m_AnyPropertyChangedEvent;
        /// <summary>
        /// Number of outstanding RegisterEvents(true) calls not yet balanced by
        /// RegisterEvents(false).
        /// </summary>
        private ushort m_RegisterCount;

        /// <summary>
        /// The object the PropertyAdapter shall handle.
        /// </summary>
        /// <remarks>
        /// It can be accessed by the PropertyAdapter or during its management. The derived classes shall not access.
        /// </remarks>
        protected internal abstract object PropertyOwner { get; }

        /// <summary>
        /// Implementations run the executor and return its command; returning null makes
        /// ExecuteSetProperty report TargetFailure.
        /// </summary>
        protected abstract ICommand ExecuteSetProperty(SetterExecutor command);
        internal abstract MultiLanguageString GetUndoDescription(PropertyAdapterBase pa, object newValue, object oldValue);

        protected abstract void DoRegisterEvents(bool register);

        /// <summary>
        /// Contains all PropertyAdapters of this UiObjectAdapterBase.
        /// </summary>
        /// <remarks>
        /// Maps PropertyAdapter id -> PropertyAdapter.
        /// This is kind of a lazy initialized property. Hndle it so (don't access m_PropertyAdapters directly)
        /// </remarks>
        public System.Collections.Generic.IDictionary<string, PropertyAdapterBase> PropertyAdapters
        {
            get
            {
                // If Add already created the dictionary, CreateAdapter is never called.
                if (null != this.m_PropertyAdapters)
                {
                    return this.m_PropertyAdapters;
                }

                // CreateAdapter may fill the dictionary through Add. If it adds nothing, an empty
                // list is created so that later reads do not call CreateAdapter again.
                this.CreateAdapter();

                return this.m_PropertyAdapters ??
                        (this.m_PropertyAdapters = new System.Collections.Generic.SortedList<string, PropertyAdapterBase>());
            }
        }

        protected virtual void CreateAdapter()
        {
            // EmptyHook
        }

        /// <summary>
        /// Fallback for names that are not registered; the default returns null, so the indexer
        /// yields null.
        /// </summary>
        protected virtual PropertyAdapterBase CreateUdaAdapter(string name)
        {
            return null;
        }

        /// <summary>
        /// Writes m_PropertyAdapters directly rather than through PropertyAdapters, so calling it
        /// inside CreateAdapter does not recurse.
        /// </summary>
        protected PropertyAdapterBase Add(PropertyAdapterBase pa)
        {
            if(null == this.m_PropertyAdapters)
            {
                this.m_PropertyAdapters = new System.Collections.Generic.SortedList<string, PropertyAdapterBase>(4);
            }
            // SortedList.Add throws ArgumentException if another adapter already uses the same
            // PropertyNameString.
            this.m_PropertyAdapters.Add(pa.PropertyNameString, pa);
            return pa;
        }

        /// <summary>
        /// Uses the given <see cref="PropertyAdapterBase"/> and overrides its <see cref="PropertyAdapterBase.PropertyValue"/> property.
        /// </summary>
        protected PropertyAdapterBase Add(string propertyName, IPropertyAdapter pa)
        {
            // The wrapper supplies this container and the given name to an adapter that may belong
            // elsewhere.
            var wrapper = new ProperyAdapterWrapper(this, propertyName, pa);
            return this.Add(wrapper);
        }

        /// <summary>
        /// The caller, the IPropertyAdapter.PropertyValue setter, fires PropertyChanged only when
        /// the returned code is Succeeded.
        /// </summary>
        internal CommandResult ExecuteSetProperty(PropertyAdapterBase property, object value)
        {
            var executor = new SetterExecutor(property, value);
            var command = this.ExecuteSetProperty(executor);
            if (null == command)
            {
                return new CommandResult(CommandReturnCodes.TargetFailure);
            }

            return command.CommandResult;
        }

        #region IPropertyContainer members

        private PropertyAdapterBase GetAdapter(string name)
        {
            PropertyAdapterBase ret;
            this.PropertyAdapters.TryGetValue(name, out ret);
            // An adapter from CreateUdaAdapter is not stored, so each lookup of that name calls
            // the hook again.
            return ret ?? this.CreateUdaAdapter(name);
        }

        public IPropertyAdapter this[string name]
        {
            get
            {
                return this.GetAdapter(name);
            }
        }

        /// <summary>
        /// Gives all available property adapters: Mapping: fully qualified unique name -> adapter.
        /// </summary>
        public System.Collections.Generic.IList<string> Properties
        {
            // A fresh copy of the keys, in the SortedList's key order; changing it does not affect
            // the container.
            get { return new System.Collections.Generic.List<string>(this.PropertyAdapters.Keys);}
        }

        #endregion IPropertyContainer members

        #region IPropertyContainerExtender members

        public event System.EventHandler ObjectChanged
        {
            [DebuggerStepThrough]
            add { this.m_AnyPropertyChangedEvent += value; }
            [DebuggerStepThrough]
            remove { this.m_AnyPropertyChangedEvent -= value; }
        }

        #endregion IPropertyContainerExtender members

        /// <summary>
        /// Does nothing when nothing is subscribed to ObjectChanged.
        /// </summary>
        internal void FireAnyPropertyChanged()
        {
            var evt = this.m_AnyPropertyChangedEvent;
            if (null == evt)
            {
                return;
            }

            evt.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Example: two adapters subscribe, so the count goes 0→1, which calls
        /// DoRegisterEvents(true), then 1→2, which does nothing. Unsubscribing both goes 2→1, then
        /// 1→0, which calls DoRegisterEvents(false). A deregistration at count zero throws
        /// NotSupportedException.
        /// </summary>
        internal void RegisterEvents(bool register)
        {
            if (register)
            {
                ushort count = (ushort)(this.m_RegisterCount+1);
                this.m_RegisterCount = count;
                if (count == 1)
                {
                    this.DoRegisterEvents(true);
                }
            }
            else
            {
                if (this.m_RegisterCount == 0)
                {
                    throw new System.NotSupportedException("To many de-registrations for " + this.PropertyOwner);
                }
                ushort count = (ushort)(this.m_RegisterCount-1);
                this.m_RegisterCount = count;
                if (count == 0)
                {
                    this.DoRegisterEvents(false);
                }
            }
        }

        /// <summary>
        /// Command target that performs one property assignment and supplies its undo description;
        /// one instance is created per set request.
        /// </summary>
        protected sealed class SetterExecutor : CommandTargetBase
        {
            private const string SetPropertyCommand = "Common.SetProperty";
            private const string CmdArgsCommandExecutor = "IECPL.BlockInterface.CommandExecutor";

            private readonly PropertyAdapterBase m_PropertyAdapter;
            private readonly object m_NewValue;
            /// <summary>
            /// Captured in Execute before the command runs, so the undo description can show both
            /// the old and the new value.
            /// </summary>
            private object m_OldValue;
            private MultiLanguageString m_UndoDescription;

            public SetterExecutor(PropertyAdapterBase propertyAdapter, object newValue)
            {
                this.m_PropertyAdapter = propertyAdapter;
                this.m_NewValue = newValue;
            }

            /// <summary>
            /// Reads the old value first, then loads the command processor from the working context
            /// if none was given. The processor calls back Execute(ICommand) on this object, which
            /// does the actual assignment.
            /// </summary>
            public ICommand Execute(ICoreObject context, IWorkingContext workingContext, ICommandProcessor commandProcessor = null)
            {
                this.m_OldValue = this.m_PropertyAdapter.PropertyValue;

                if (null == commandProcessor)
                {
                    commandProcessor = ((IWorkingContextDlcFacade)WorkingContextExtensionFacade.Instance).LoadDlc<ICommandProcessor>(workingContext, "Siemens.Automation.CommonServices.CommandProcessor");
                }

                var command = commandProcessor.CreateCommand(SetPropertyCommand);
                command.CommandTarget = this;
                command.ContextObject = context;
                command.WorkingContext = workingContext;
                command.CommandObjects = new PropertyAdapterBase[] { this.m_PropertyAdapter };

                // Passes this executor along as a named command argument, in addition to setting
                // it as CommandTarget.
                command.Arguments.Add(CmdArgsCommandExecutor, this);

                var commandResult = commandProcessor.Execute(command);
                return commandResult;
            }

            #region ICommandTarget members

            /// <summary>
            /// Only a BusinesslogicException is turned into TargetFailure; any other exception from
            /// the setter propagates to the processor.
            /// </summary>
            public override CommandResult Execute(ICommand command)
            {
                var result = new CommandResult(CommandReturnCodes.TargetSucceeded);
                try
                {
                    this.m_PropertyAdapter.PropertyValue = this.m_NewValue;
                }
                catch (BusinesslogicException)
                {
                    result = new CommandResult(CommandReturnCodes.TargetFailure);
                }

                return result;
            }

            /// <summary>
            /// The description is computed once from the container and cached; the same text is
            /// returned as the simple description, the detailed description and the tooltip.
            /// </summary>
            public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
            {
                if (null == this.m_UndoDescription)
                {
                    this.m_UndoDescription = this.m_PropertyAdapter.UiObjectAdapterBase.GetUndoDescription(this.m_PropertyAdapter, this.m_NewValue, this.m_OldValue);
                }
                simpleDescription = detailedDescription = tooltipText = this.m_UndoDescription;
            }

            public override TargetUndoBehavior GetUndoBehavior(ICommand command)
            {
                return TargetUndoBehavior.CreatedCommandWillDoNecessaryActions;
            }

            #endregion ICommandTarget members
        }
    }
}
