/*
 * Exposes a controller target's global software checksum as a read-only, non-browsable string
 * property adapter. The value is computed on each read: the target's program-information object is
 * looked up, its fingerprint container supplies the fingerprint with the global checksum id, and
 * the fingerprint's raw bytes are rendered as space-separated hexadecimal. Change notification is
 * forwarded lazily: the container's FingerprintChanged event is hooked when the first
 * PropertyChanged subscriber arrives and unhooked when the last one leaves. Each container change
 * raises PropertyChanged with empty update arguments, and writes are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Text;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.GlobalChecksum;
using Siemens.Welrator.PlcLanguages.Fingerprints;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Summary:
	//     This property adapter provides the GlobalSWChecksum and is read-only.
	internal sealed class PropertyAdapterGlobalSWChecksum : IPropertyAdapter
	{
        public const string Name = "Siemens.Simatic.PlcLanguages.Fingerprinting.ContainerChecksum";

		/// <summary>
		/// Rejects a null target, with ArgumentException rather than ArgumentNullException, and
		/// rejects any object that is not controller target data, so later lookups can rely on
		/// m_PropertyOwner being a non-null controller target.
		/// </summary>
		internal PropertyAdapterGlobalSWChecksum(ICoreObject target)
		{
			if (target == null)
			{
				throw new ArgumentException("'target' must not be null.");
			}
			if (!target.IsTypeOf(typeof (Automation.DomainModel.ControllerTargetData)))
			{
				throw new ArgumentException("'target' must be a controller target.");
			}
			this.m_PropertyOwner = target;
		}
        /// <summary>
        /// Mark this PropertyAdapter as browsable or not
        /// </summary>
        public bool Browsable
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Returns true if Value can be read/written
        /// </summary>
        public bool Enable
        {
            get
            {
                return true;
            }
        }
		
        public string PropertyName
		{
			get
			{
                return Name;
			}
		}
		
        public object PropertyOwner
		{
			get
			{
				return this.m_PropertyOwner;
			}
		}
		
        public Type PropertyType
        {
			get
            {
                return typeof(string);
			}
		}

        public object PropertyValue
        {
            get
            {
                // Stays null when the program-information object is missing or when the
                // fingerprint is absent, disabled or invalid, so callers must read null as "no
                // checksum available" and not expect an empty string.
                string checkSumString = null;

                ICoreObject targetInfoPart = ProgramInformation.TryGetProgramInformationObject(this.m_PropertyOwner);

                if (targetInfoPart != null)
                {
                    // FingerprintContainer repeats the program-information lookup done just above
                    // to reach the container service.
                    IFingerprint globalSWFingerprint = FingerprintContainer.TryGetFingerprint(GlobalSWChecksumHelper.s_GlobalSWChecksumId);
                    if ((globalSWFingerprint != null) && globalSWFingerprint.IsEnabled && globalSWFingerprint.IsValid)
                    {             
                        // Only an enabled and valid fingerprint is converted, so a stale checksum
                        // is never shown.
                        checkSumString = GetString(globalSWFingerprint.RawData);
                    }
                }
                return checkSumString;
            }
            // The setter does nothing; together with ReadOnly returning true, writes are silently
            // discarded instead of raising an error.
            set
            {
                // do nothing
            }
        }
        /// <summary>
        /// If false, the Value is writable
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// TypeConverter for UITypes
        /// </summary>
        public TypeConverter TypeConverter
        {
            get
            {
                return new StringConverter();
            }
        }
        /// <summary>
        /// UI TypeEditor control
        /// </summary>
        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Subscribe / Unsubscribe for PropertyChanged events.
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (value != null)
                {
                    this.m_PropertyChanged += value;
                    // The container is hooked only when the invocation list has exactly one entry
                    // after adding, so it holds at most one reference to this adapter however many
                    // listeners attach; if the container is unavailable at that moment, later
                    // subscribers will not retry the hook.
                    if ((this.m_PropertyChanged.GetInvocationList().Length == 1) && (this.FingerprintContainer != null))
                    {
                        this.FingerprintContainer.FingerprintChanged += OnFingerprintChanged;
                    }
                }
            }
            remove
            {
                if (this.m_PropertyChanged != null)
                {
                    // This check runs before the delegate is removed, so a count of one here means
                    // the last subscriber is leaving and the container hook can go.
                    if ((this.m_PropertyChanged.GetInvocationList().Length == 1) && (this.FingerprintContainer != null))
                    {
                        this.FingerprintContainer.FingerprintChanged -= OnFingerprintChanged;
                    }
                    this.m_PropertyChanged -= value;
                }
            }
        }
        private void FirePropertyChangedEvent()
        {
            if (this.m_PropertyChanged != null)
            {
                // Shared empty arguments carry no detail, so listeners learn only that the
                // checksum may have changed and must read PropertyValue again.
                this.m_PropertyChanged(this, PropertyAdapterCommon.EmptyUpdateArgs);
            }
        }
        /// <summary>
		/// Sets the value without triggering Commands
		/// </summary>
        public void SetValueWithoutCommand(object value)
        {
            // Do nothing
        }
        /// <summary>
        /// Return a custom service
        /// </summary>
        public object GetService(Type serviceType)
        {
            return null;
        }
		
        private string GetString(byte[] fingerprint)
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte item in fingerprint)
            {
                // Each byte becomes two uppercase hex digits plus a space: {0x0A, 0xFF} gives "0A
                // FF ", and Trim then drops the trailing space to give "0A FF"; an empty array
                // gives an empty string.
                stringBuilder.AppendFormat("{0:X2} ", item);
            }

            return stringBuilder.ToString().Trim();
        }

        private IFingerprintContainer FingerprintContainer
        {
            get
            {
                // Resolved anew on every access rather than cached, so it follows the target's
                // current program information; it returns null when that object is missing.
                ICoreObject targetInfoObject = ProgramInformation.TryGetProgramInformationObject(this.m_PropertyOwner);
                if(targetInfoObject != null)
                {
                    return targetInfoObject.GetService<IFingerprintContainer>();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The event arguments are not inspected, so every FingerprintChanged notification is
        /// forwarded, whichever fingerprint it concerns.
        /// </summary>
        private void OnFingerprintChanged(object sender, FingerprintEventArgs e)
		{
            FirePropertyChangedEvent();                      
		}

        private readonly ICoreObject m_PropertyOwner;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
	}
}
