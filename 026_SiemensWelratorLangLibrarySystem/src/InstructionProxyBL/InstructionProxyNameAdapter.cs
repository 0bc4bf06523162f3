/*
 * Read-only property adapter that supplies the value of the core Name attribute for an instruction
 * proxy. Instead of a stored name, it builds display text from the proxy's Author and the major
 * and minor version of the instruction the proxy links to through IsDerivedFrom. Both write paths
 * throw InvalidOperationException, and change subscriptions are ignored.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.InstructionProxyBL
{
    /// <summary>
    /// Provides the attribute "Name" for the instruction proxy.
    /// The setter is not allowed, the getter returns the author and the version
    /// </summary>
    internal class InstructionProxyNameAdapter : IPropertyAdapter, IServiceProvider
    {
        private readonly ICoreObject m_CoreObject;

        public InstructionProxyNameAdapter(ICoreObject coreObject)
        {
            m_CoreObject = coreObject;
        }

        bool IPropertyAdapter.Browsable
        {
            get { return false; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return false; }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return typeof(ICoreAttributes).FullName + ".Name"; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { return null; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(string); }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Author comes from the proxy itself, but the version numbers come from the linked
                // instruction's ICoreLibTypeAttributes. For example, Author "ABC" with
                // MajorVersion 1 and MinorVersion 2 gives "ABC [V1.2]".
                var currentAttributes = m_CoreObject.GetCoreAttributes();
                var interfaceOb = m_CoreObject.GetLinkedObject(IECPLInstructionData.IsDerivedFrom);
                var instructionAttributes = interfaceOb.GetAttributeSet<ICoreLibTypeAttributes>();
                return currentAttributes.Author + " [V" + instructionAttributes.MajorVersion + "." + instructionAttributes.MinorVersion + "]";
            }
            // The value is recomputed on each read and has no backing store to write to, so both
            // assignment and SetValueWithoutCommand throw.
            set { throw new InvalidOperationException("Setter not allowed at forward read adapter"); }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return true; }
        }

        System.ComponentModel.TypeConverter IPropertyAdapter.TypeConverter
        {
            // The standard string converter from TypeDescriptor matches the string PropertyType.
            get { return System.ComponentModel.TypeDescriptor.GetConverter(typeof(string)); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return null; }
        }

        event System.EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            // Subscriptions are accepted and dropped, so this adapter never raises
            // PropertyChanged.
            add { /* no need to inform anyone, because this attribute is only written once*/ }
            remove { }
        }

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // No additional services are offered.
            return null;
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
            throw new InvalidOperationException("Setter not allowed at forward read adapter");
        }
    }
}
