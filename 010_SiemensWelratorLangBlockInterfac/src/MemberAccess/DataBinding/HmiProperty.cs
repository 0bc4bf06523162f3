/*
 * Boolean HMI property adapters for members. HmiProperty looks up, on first request, a companion
 * "unlinked" adapter from the member view's property container under the same property name. While
 * registered, it forwards that adapter's change notifications as its own.
 * HmiClassicReadOnlyProperty forces read-only on classic PLCs without extended HMI attributes. Two
 * concrete classes bind IsHmiAccessible directly and IsHmiWritable as the inverse of
 * IsHmiReadonly.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using System;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Lang.Toolbox.MultiLanguage;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    internal abstract class HmiProperty : MemberPropertyAdapter<bool>
    {
        IPropertyAdapter    m_UnlinkedAdapter;
        /// <summary>
        /// Tracks the subscription to the unlinked adapter so that repeated register or unregister
        /// calls don't add or remove the handler twice.
        /// </summary>
        bool                m_Registered;

        #region Construction

        protected HmiProperty (UiObjectMember container, MemberProperty propertyName, Func<Member, bool> getter, Action<Member, bool> setter=null)
        :       base (container, propertyName, getter, setter)
        {
        }

        #endregion Construction
                    
        public IPropertyAdapter  UnlinkedAdapter ()
        {
            // The first call looks the adapter up and subscribes; if the lookup yields null, the
            // next call tries again.
            if (m_UnlinkedAdapter == null)
            {
                m_UnlinkedAdapter = Member.MemberViewPrivate.GetPropertyContainer() [PropertyName.AsString()];
                RegisterEvents (true);
            }

            return  m_UnlinkedAdapter;
        }

        protected override void  RegisterEvents (bool register)
        {
            base.RegisterEvents (register);

            // Only acts once the unlinked adapter is known, and only when the requested state
            // differs from the current one.
            if (m_UnlinkedAdapter != null && m_Registered != register)
            {
                m_Registered = register;

                if (register)
                {
                    m_UnlinkedAdapter.PropertyChanged += OnUnlinkedStateChanged;
                }
                else
                {
                    m_UnlinkedAdapter.PropertyChanged -= OnUnlinkedStateChanged;
                }
            }
        }

        void  OnUnlinkedStateChanged (object sender, PropertyAdapterUpdateEventArgs e)
        {
            // The unlinked adapter's change reason is passed through unchanged.
            FirePropertyChangedEvent (e.PropertyChangedReason);
        }
    }

    internal abstract class HmiClassicReadOnlyProperty : HmiProperty
    {
        #region Construction

        protected HmiClassicReadOnlyProperty( UiObjectMember container, MemberProperty propertyName, Func<Member, bool> getter, Action<Member, bool> setter=null)
                :   base (container, propertyName, getter, setter)
        {
        }

        #endregion Construction

        public override bool ReadOnly
        {
            get
            {
                IDeclaration declaration = Member.Declaration;
                // Classic PLCs without extended HMI attributes are always read-only; for all
                // others the general adapter rules decide.
                if ((declaration.IsClassicPLC)
                    && !declaration.Features.SupportsExtendedHmiAttributes)
                {
                    return true;
                }

                return base.ReadOnly;
            }
        }
    }

    internal class HmiAccessibleProperty : HmiClassicReadOnlyProperty
    {
        public HmiAccessibleProperty(UiObjectMember member)
            : base(member,  MemberProperty.IsHmiAccessible,
                   (m) => m.IsHmiAccessible,
                   (m, v) => m.IsHmiAccessible = v)
        {
        }
    }

    internal class HmiWritableProperty : HmiClassicReadOnlyProperty
    {
        /// <summary>
        /// Replaces the name string; MemberPropertyAdapter.DisplayName builds its resource key from
        /// the last part of this name.
        /// </summary>
        const string s_Name = "PlcLanguages.BlockInterfaceService.HmiWritable";
        public HmiWritableProperty (UiObjectMember member)
        :       base (member, MemberProperty.IsHmiWritable,
                      m => !m.IsHmiReadonly,
                      (m,v) => m.IsHmiReadonly = !v)
        {
        }

        public override string  PropertyNameString
        {
            get { return s_Name; }
        }
    }
}
