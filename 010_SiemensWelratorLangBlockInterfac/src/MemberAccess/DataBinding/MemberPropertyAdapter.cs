/*
 * Generic base for member property adapters, where the Member is the owner aspect. It adds error
 * reporting, extra read-only rules, an overridable type converter, resource-based display names
 * and the IAccessObjectProvider service. Error info is the first compile message the member
 * reports for this property, cached in m_Error. The cache is refreshed on first access, on event
 * registration, on EditorSynchronize changes and after writes when no client is registered.
 * ErrorState maps a missing message to NoError, a non-error message to Warning and otherwise to
 * Error.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
	using System;

	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

	using ErrorState        = Siemens.Automation.Basics.DataBinding.ErrorState;
	using ErrorDescription  = Siemens.Automation.Basics.DataBinding.ErrorDescription;
	using PropertyChangedReason = Siemens.Automation.Basics.DataBinding.PropertyChangedReason;
    using TypeConverter = System.ComponentModel.TypeConverter;

	internal class MemberPropertyAdapter<TData> : Siemens.Welrator.Lang.Toolbox.PropertyAdapter <MemberContainer, Member, MemberProperty, TData>, IAccessObjectProvider
    {
        /// <summary>
        /// Set through SetTypeConverter; while null, the base converter is used.
        /// </summary>
        TypeConverter   m_Converter;
        ICompileMessage m_Error;
        /// <summary>
        /// Set only by the public constructor. With the protected constructor GetError returns the
        /// cached value, null until UpdateErrorInfo runs.
        /// </summary>
        bool            m_InitialErrorCheckRequired;

        #region Construction

        public MemberPropertyAdapter ( UiObjectMember container, MemberProperty propertyName, Func<Member, TData> getter = null, Action<Member, TData> setter = null)
        :       base (container, container.Owner as Member, propertyName, getter, setter)
        {
            m_InitialErrorCheckRequired = true;
        }

        /// <summary>
        /// Builds an adapter without container or owner member.
        /// </summary>
        protected MemberPropertyAdapter (MemberProperty propertyName)
        :       base (null, null, propertyName, null, null)
        {
        }

        #endregion Construction

        public Member Member
        {
            get {   return OwnerAspect;     }
        }

        /// <summary>
        /// Gets a value indicating whether the property is read-only.
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                // Any one condition makes the property read-only, including properties that the
                // textual view doesn't support.
                return base.ReadOnly || !Member.IsChangeable (PropertyName) || Member.IsUserReadOnly || IsAttributeNotSupportedInTextualView();
            }
        }

        /// <summary>
        /// Gets a <see cref="TypeConverter" /> which is able to convert the value (e.g. to a string).
        /// </summary>
        /// <value>A <see cref="TypeConverter" /> object or null.</value>
        public override TypeConverter TypeConverter
        {
            get
            {
                return m_Converter ?? base.TypeConverter;
            }
        }

        public void SetTypeConverter (TypeConverter converter)
        {
            m_Converter = converter;
        }

        public override Automation.Basics.MultiLanguageString DisplayName
        {
            get
            {
                // The heading resource key is "Heading" followed by the last part of the name
                // string; if no resource is found, the base display name is used.
                string                              name                = PropertyNameString.LastPart();
                Automation.Basics.MultiLanguageString  resString           = Utilities.GetResString ("Heading"+name);

                return  resString ?? base.DisplayName;
            }
        }

        public override object  PropertyValue
        {
            set
            {
                base.PropertyValue = value;

                // The error cache is refreshed right after a write only when no client is
                // registered.
                if (!IsClientRegistered)
                {
                    UpdateErrorInfo();
                }
            }
        }

        public override ErrorState  ErrorState
        {
            get
            {
                ICompileMessage  resultMessage  = GetError ();

                // No message means NoError, a message with Error false means Warning, and anything
                // else means Error.
                return  resultMessage==null                 ? ErrorState.NoError   :
                        !resultMessage.Error                ? ErrorState.Warning   : ErrorState.Error;
            }
        }

        public override string  ErrorDescription
        {
            get
            {
                ICompileMessage  resultMessage  = GetError ();

                // The description is localized to the current thread's UI culture; without a
                // message it is an empty string.
                return  resultMessage!=null ? resultMessage.Description.ToString (System.Threading.Thread.CurrentThread.CurrentUICulture) : string.Empty;
            }
        }

        protected ICompileMessage    GetError ()
        {
            // The first call does the lookup lazily; later calls return the cache until the next
            // refresh.
            if (m_InitialErrorCheckRequired)
            {
                UpdateErrorInfo();
            }

            return m_Error;
        }

        public override void  FirePropertyChangedEvent (PropertyChangedReason reason)
        {
            // Errors are refreshed before notifying, so listeners see the up-to-date ErrorState
            // and ErrorDescription.
            if (reason.HasFlag(PropertyChangedReason.EditorSynchronize))
            {
                UpdateErrorInfo();
            }

            base.FirePropertyChangedEvent (reason);
        }

        protected void  UpdateErrorInfo()
        {
            // Clearing the flag first means later GetError calls use this result instead of
            // querying again.
            m_InitialErrorCheckRequired = false;
            m_Error = GetErrorFromOwnerAspect();
        }

        protected virtual ICompileMessage GetErrorFromOwnerAspect()
        {
            // Get Error info. TAKE ONLY FIRST ERRROR => 2 errors on the same function are not possible

            ICompileMessageCollection   resultList  = OwnerAspect.GetErrors (PropertyName, false);

            // Only the first message counts; a null or empty collection gives no error.
            return  resultList!=null && resultList.Count>0  ? resultList[0] : null;
        }

        protected override void  RegisterEvents (bool register)
        {
            // For a dead declaration, neither the base registration nor the error refresh runs.
            if (!OwnerAspect.Declaration.IsAlive)
            {
                return;
            }

            base.RegisterEvents (register);

            if (register)
            {
                UpdateErrorInfo();
            }
        }

        private bool    IsAttributeNotSupportedInTextualView()
        {
            // These properties are blocked when the block logic is a code block shown in textual
            // view; all other properties are never blocked by this check.
            MemberProperty  flags2   =  MemberProperty.Address | MemberProperty.Value | MemberProperty.MonitorConfiguration | MemberProperty.S7_Retain | MemberProperty.DefaultsReadback | MemberProperty.IsHmiAccessible | MemberProperty.IsHmiWritable;

            if (PropertyName.HasAny(flags2))
            {
                if (this.Member.Declaration.BlockLogicObject is ICodeBlock codeBlock && Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(codeBlock))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get services of MemberPropertyAdapter.
        /// </summary>
        /// <param name="serviceType"></param>
        /// <returns>IAccessObjectProvider if serviceType matches, otherwise delegatre to PropertyAdapter.</returns>
        public override object GetService(Type serviceType)
        {
            // Asking for IAccessObjectProvider returns this adapter; every other service type is
            // left to the base.
            if (serviceType == typeof (IAccessObjectProvider))
            {
                return this;
            }

            return base.GetService(serviceType);
        }

        /// <summary>
        /// Get access link object.
        /// </summary>
        /// <returns>Returns an array of containing DOL link object.</returns>
        ICoreObject[]   IAccessObjectProvider.GetAccessObjects()
        {
            // Always a one-element array holding the member view's block; if that block isn't an
            // ICoreObject, the element is null.
            return (new [] { this.Member.MemberViewPrivate.Block as ICoreObject }) ;
        }
    }
}
