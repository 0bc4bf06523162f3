/*
 * Exposes the project compatibility version of a controller target as a read-only, non-browsable
 * Version property. The adapter is its own TypeConverter and turns that version into display text
 * such as "V17 SP1" for string or MultiLanguageString destinations. The value is recomputed from
 * the target info on every read, and writes are ignored.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Compile;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	// Summary:
	//     This property adapter provides the project version and is read-only.
	internal sealed class PropertyAdapterProjectVersion : TypeConverter, IPropertyAdapter
	{
		public const string Name = "ProjectVersion";

		/// <summary>
		/// Rejects a null target or any object that is not controller target data, so PropertyValue
		/// can always look up target info for a controller.
		/// </summary>
		internal PropertyAdapterProjectVersion(ICoreObject target)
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
		// Summary:
		//     Mark this PropertyAdapter as browsable or not
		public bool Browsable
		{
			get
			{
				return false;
			}
		}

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
				return typeof(Version);
			}
		}

		public object PropertyValue
		{
			get
			{
                // The cast assumes that the target info implements VELVOTROInfo. If it does not, the
                // getter throws.
                return ProjectVersionUtil.ToVersion(IecplUtilities.GetTargetInfo(this.m_PropertyOwner).CompatibilityVersion);
			}
			set
			{
				// do nothing
			}
		}

		// Summary:
		//     If false, the Value is writable
		public bool ReadOnly
		{
			get
			{
				return true;
			}
		}
		// Summary:
		//     TypeConverter for UITypes
		public TypeConverter TypeConverter
		{
			get
			{
				// Returns the adapter itself, whose CanConvertTo and ConvertTo overrides below
				// supply the display text.
				return this;
			}
		}
		// Summary:
		//     UI TypeEditor control
		public object TypeEditor
		{
			get
			{
				return null;
			}
		}

		// Summary:
		//     Subscribe / Unsubscribe for PropertyChanged events.
		public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			add
			{
				// Null subscriptions are ignored.
				if (value != null)
				{
					this.m_PropertyChanged += value;
				}
			}
			remove
			{
				if (this.m_PropertyChanged != null)
				{
					this.m_PropertyChanged -= value;
				}
			}
		}
		// Summary:
		//     Sets the value without triggering Commands
		public void SetValueWithoutCommand(object value)
		{
			// Do nothing
		}
		// Summary:
		//     Return a custom service
		public object GetService(Type serviceType)
		{
			return null;
		}

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || destinationType == typeof(MultiLanguageString);
        }

        /// <summary>
        /// The value and culture arguments are ignored: the text always comes from this adapter's
        /// current PropertyValue, and any other destination type returns null rather than throwing.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return this.ProjectVersionUIString;
            }
            else if(destinationType == typeof(MultiLanguageString))
            {
                return new MultiLanguageString(this.ProjectVersionUIString);
            }
            return null;
        }

        private string ProjectVersionUIString
        {
            get
            {
                // Builds "V" plus Major, adds "." plus Minor only when Minor is nonzero, then adds
                // " SP" plus Build when Build is nonzero, except for Major 18 with Build 1;
                // Revision is never shown. Examples: 17.0.1 gives "V17 SP1", 16.1.0 gives "V16.1",
                // and 18.0.1 gives "V18".
                var projectVersion = (Version)PropertyValue;
                var projectVersionString = "V" + projectVersion.Major.ToString();
                if(projectVersion.Minor != 0)
                {
                    projectVersionString = projectVersionString + "." + projectVersion.Minor.ToString();
                }
                if((projectVersion.Major == 18) && (projectVersion.Build == 1))
                {
                    return projectVersionString;
                }
                if (projectVersion.Build != 0)
                {
                    projectVersionString = projectVersionString + " SP" + projectVersion.Build.ToString();
                }
                return projectVersionString;
            }
        }

		private readonly ICoreObject m_PropertyOwner;
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
	}
}
