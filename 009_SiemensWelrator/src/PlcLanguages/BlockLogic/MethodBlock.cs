/*
 * MethodBlock represents a method that belongs to a class block. It reads Virtual, Override and
 * Accessibility from a method-data attribute set that is fetched once and then cached. Writes to
 * those attributes and to SetEnoFlagAutomatically go through SetValueWithoutCommand, which accepts
 * typed or string values, stores them and invalidates the general fingerprint. All other
 * attributes go to the base class. At creation, OnCreate seeds IecCheck and
 * SetEnoFlagAutomatically from the owning class block. Attach and Detach record collection
 * membership, and the extender and forwarder views both answer from one Iecpl property container.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Blocks.DOL.BlockSyntacticalTextProvider;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Model.OOP;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.Basics.DataBinding;

    /// <summary>
    /// <para>MethodBlock</para>
    /// </summary>
    internal class MethodBlock : PlusCodeBlock, IMethodBlock, IPropertyContainerExtender, IPropertyContainerForwarder
    {
        #region members

        /// <summary>
        /// Owning class block, required by the constructor and never reassigned. It is marked dirty
        /// when compile artifacts change and supplies default attribute values in OnCreate.
        /// </summary>
        private readonly IClassBlock m_ClassBlock;
        /// <summary>
        /// Set by Attach and cleared by Detach. m_IsAttached is true exactly while this holds a
        /// collection.
        /// </summary>
        private IMethodBlockCollection m_MethodBlocks;
        /// <summary>
        /// Cache behind the IMethodData property, filled on the first read.
        /// </summary>
        private IMethodData m_IMethodData;
        private bool m_IsAttached;

        #endregion

        #region constructors
        /// <summary>
        /// <para>Initializes a new instance of the <see cref="MethodBlock"/> class.</para>
        /// </summary>
        /// <param name="classBlock"><para>The <see cref="IClassBlock"/> instance, the method block belongs to.</para></param>
        /// <param name="coreObject"><para>The core object.</para></param>
        /// <param name="serviceCookie"><para>The service cookie.</para></param>
        internal MethodBlock(IClassBlock classBlock, ICoreObject coreObject, int serviceCookie)
            : base(coreObject, serviceCookie)
        {
            if (classBlock == null)
            {
                throw new ArgumentNullException("classBlock");
            }

            m_ClassBlock = classBlock;
        }

        #endregion

        #region methods

        #region private/protected

        /// <summary>
        /// <para>Gets the IMethodData of the current CoreObject.</para>
        /// </summary>
        /// <value><para>The IMethodData.</para></value>
        public IMethodData IMethodData
        {
            get
            {
                // If GetAttributeSet returns null, the field stays null and the lookup runs again
                // on the next access.
                return m_IMethodData ?? (m_IMethodData = CoreObject.GetAttributeSet<IMethodData>());
            }
        }

        /// <summary>
        /// <para>Gets the <see cref="IClassBlock"/> the method block belongs to.</para>
        /// </summary>
        public IClassBlock ClassBlock
        {
            get
            {
                return m_ClassBlock;
            }
        }

        /// <summary>
        /// <para>Gets the 'Virtual' value of the <see cref="MethodBlock"/>.</para>
        /// <para><i>It is a shortcut to method data object</i></para>
        /// </summary>
        public bool Virtual
        {
            get
            {
                // Each read goes through IMethodData, so the first read fetches the attribute set.
                return IMethodData.Virtual;
            }
        }

        /// <summary>
        /// <para>Gets the 'Override' value of the <see cref="MethodBlock"/>.</para>
        /// <para><i>It is a shortcut to method data object</i></para>
        /// </summary>
        public bool Override
        {
            get
            {
                return IMethodData.Override;
            }
        }

        /// <summary>
        /// <para>Gets the <see cref="Accessibility"/> the <see cref="MethodBlock"/> has.</para>
        /// <para><i>It is a shortcut to method data object</i></para>
        /// </summary>
        public Accessibility Accessibility
        {
            get
            {
                return IMethodData.Accessibility;
            }
        }

        /// <summary>
        /// <para>Sets a value to the corresponding model object.</para>
        /// </summary>
        /// <param name="attribute"><para>The name of the attribute to set the value to.</para></param>
        /// <param name="value"><para>The value to be set.</para></param>
        protected override void SetValueWithoutCommand(string attribute, object value)
        {
            // A null value is dropped entirely: nothing is written, no fingerprint is invalidated,
            // and even unknown attributes are not passed to the base.
            if (value == null)
            {
                return;
            }
            else if (attribute == "Virtual")
            {
                // Accepts a bool, or a string parsed by bool.Parse, which ignores case (so "True"
                // or "false"). Any other string throws FormatException. Any other type returns
                // silently with nothing invalidated.
                if (value is bool)
                {
                    IMethodData.Virtual = (bool)value;
                }
                else if (value is string)
                {
                    IMethodData.Virtual = bool.Parse((string)value);
                }
                else
                {
                    return;
                }

                // Invalidation happens only after a successful write, so rejected values leave the
                // fingerprint untouched.
                CoreObject.InvalidateFingerprint(FingerprintId.General);
            }
            else if (attribute == "Override")
            {
                if (value is bool)
                {
                    IMethodData.Override = (bool)value;
                }
                else if (value is string)
                {
                    IMethodData.Override = bool.Parse((string)value);
                }
                else
                {
                    return;
                }

                CoreObject.InvalidateFingerprint(FingerprintId.General);
            }
            else if (attribute == "Accessibility")
            {
                if (value is Accessibility)
                {
                    IMethodData.Accessibility = (Accessibility)value;
                }
                else if (value is string)
                {
                    // Enum.Parse takes a case-sensitive member name or a numeric string. A numeric
                    // string is converted even if no member has that value. An unknown name throws
                    // ArgumentException.
                    IMethodData.Accessibility = (Accessibility)Enum.Parse(typeof(Accessibility), (string)value);
                }
                else
                {
                    return;
                }

                CoreObject.InvalidateFingerprint(FingerprintId.General);
            }
            else if (attribute == "SetEnoFlagAutomatically")
            {
                // Unlike the three attributes above, this flag is not stored in the method data.
                bool setEnoFlagAutomatically;
                if (value is bool)
                {
                    setEnoFlagAutomatically = (bool)value;
                }
                else if (value is string)
                {
                    setEnoFlagAutomatically = bool.Parse((string)value);
                }
                else
                {
                    return;
                }

                // The flag is kept through the property adapter with this name, so reads of it go
                // through that adapter.
                CoreObject.TryGetPropertyAdapter("PlcLanguages.BlockLogic.BRIVOBEXProperties.SetFlagAutomatically").PropertyValue = setEnoFlagAutomatically;
                CoreObject.InvalidateFingerprint(FingerprintId.General);
            }
            else
            {
                // Every other attribute, including IecCheck written from OnCreate, is handled by
                // the base class.
                base.SetValueWithoutCommand(attribute, value);
            }
        }

        protected override void FireWriteNotification(IAttributeChange attributeChange)
        {
            // Base notification runs first. The owner's change state is updated only afterwards,
            // and only for compile-artifact writes.
            base.FireWriteNotification(attributeChange);
            if (attributeChange.AttributeName == IecplProperty.CompileArtifacts.PropertyName)
            {
                // A compile-artifact change on one method marks the whole owning class block as
                // CompDeviceDirty.
                this.ClassBlock.CurrentChangeState = ChangeState.CompDeviceDirty;
            }
        }

        public override string SyntacticalText
        {
            get
            {
                // A new provider is built on every read, so the text reflects the block's current
                // state and is never cached.
                return new BlockSyntacticalTextProviderForMethodBlock(this).SyntacticalText;
            }
        }

        /// <summary>
        /// <para>Sets the attached <see cref="IMethodBlockCollection"/>.</para>
        /// </summary>
        /// <param name="methodBlocks"><para>The attached <see cref="IMethodBlockCollection"/>.</para></param>
        internal void Attach(IMethodBlockCollection methodBlocks)
        {
            if (methodBlocks == null)
            {
                throw new ArgumentNullException("methodBlocks");
            }

            // Attaching while already attached detaches first, so only the latest collection is
            // held.
            if (m_IsAttached)
            {
                Detach();
            }

            m_MethodBlocks = methodBlocks;
            m_IsAttached = true;
        }

        /// <summary>
        /// <para>Detaches the attached <see cref="IMethodBlockCollection"/>.</para>
        /// </summary>
        internal void Detach()
        {
            m_MethodBlocks = null;
            m_IsAttached = false;
        }

        #region IPropertyContainerExtender, IPropertyContainerForwarder

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                // The adapter dictionary is created lazily before the lookup. The forwarder
                // indexer does the same.
                InitializePropertyAdapterDictionaryIfRequired();
                return IecplPropertyContainer[name];
            }
        }

        IList<string> IPropertyContainerExtender.Properties
        {
            get
            {
                // Unlike the indexer, this does not initialize the adapter dictionary first.
                return IecplPropertyContainer.Properties;
            }
        }

        event EventHandler IPropertyContainerExtender.ObjectChanged
        {
            add
            {
                if (value != null)
                {
                    // A handler is added only if it is not already in the invocation list.
                    // Subscribing the same delegate twice therefore still gives one call per
                    // event.
                    if (ExtenderObjectChangedHandler == null || Array.IndexOf(ExtenderObjectChangedHandler.GetInvocationList(), value) < 0)
                    {
                        ExtenderObjectChangedHandler += value;
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    // Removing a handler that was never added leaves the list unchanged.
                    ExtenderObjectChangedHandler -= value;
                }
            }
        }

        /// <summary>
        /// Behaves exactly like the extender indexer and answers from the same container.
        /// </summary>
        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get
            {
                InitializePropertyAdapterDictionaryIfRequired();
                return IecplPropertyContainer[name];
            }
        }

        IList<string> IPropertyContainerForwarder.Properties
        {
            get
            {
                return IecplPropertyContainer.Properties;
            }
        }

        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add
            {
                if (value != null)
                {
                    // Same duplicate check as the extender event, but on a separate handler field,
                    // so the two subscriptions are independent.
                    if (ForwarderObjectChangedHandler == null || Array.IndexOf(ForwarderObjectChangedHandler.GetInvocationList(), value) < 0)
                    {
                        ForwarderObjectChangedHandler += value;
                    }
                }
            }
            remove
            {
                if (value != null)
                {
                    ForwarderObjectChangedHandler -= value;
                }
            }
        }

        #endregion

        /// <summary>
        /// <para>Called when the coreobject instance is created.</para>
        /// </summary>
        /// <param name="customInitializer"><para>The custom initializer.</para></param>
        protected override void OnCreate(object customInitializer)
        {
            base.OnCreate(customInitializer);

            // Each name defaults to false unless the class block holds a bool expando attribute
            // with that name. For example, a class attribute SetEnoFlagAutomatically = true gives
            // the method true. A string "true" is not a bool, so it gives false.
            new List<string>() { "IecCheck", "SetEnoFlagAutomatically" }.ForEach(x =>
            {
                bool value = false;
                object blockAttribute = ClassBlock.GetExpandoBlockAttribute(x);
                if (blockAttribute != null && blockAttribute is bool)
                {
                    value = (bool)blockAttribute;
                }

                // Value is always a non-null bool, so the null early return is never taken.
                // SetEnoFlagAutomatically writes the adapter and invalidates the fingerprint,
                // while IecCheck reaches the base class.
                SetValueWithoutCommand(x, value);
            });
        }

        /// <summary>
        /// <para>Initializes the dictionary which contains the bridges to all properties</para>
        /// </summary>
        protected override void InitializePropertyAdapterDictionaryIfRequired()
        {
            if (PropertyAdapterDictionary == null)
            {
                // Created once for this block. Later calls keep the existing dictionary.
                PropertyAdapterDictionary = new PropertyAdapterDictionaryMethodBlock(this);
            }
        }

        #endregion

        #endregion
    }
}
