/*
 * Project-level language settings that persist a reference and an editing language name through a
 * property dictionary and control how the editing language changes. Setting the editing name runs
 * a fixed sequence: it forces a take-over of pending commands, raises the changing event,
 * validates the name, records the change and then raises the changed event.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	[UtahSerializable]
	[NonReusable]
	[TypeConverter(typeof(LocalizableTypeConverter))]
	public class HmiProjectLanguageSettings : BaseLanguageSettings, IProjectLanguageSettings
	{
		#region Constructor

		public HmiProjectLanguageSettings() : base()
		{
		}

		#endregion Constructor

		#region IHmiFolderObject Members

		[NotScan]
		public override IHmiPersistObject Properties
		{
			get
			{
			    // Starts from the base dictionary and adds the two name entries, so the base keys
			    // persist next to them.
			    IHmiPersistObject dictionary = base.Properties;
			    dictionary["ReferenceLanguageName"] = referenceLanguageName;
			    dictionary["EditingLanguageName"] = editingLanguageName;

			    return dictionary;
			}
			set
			{
			    // The base state is restored first, and the two names are then read under the same
			    // keys the getter writes. A non-string value under either key makes its cast
			    // throw.
			    base.Properties = value;

			    #region ReferenceLanguageName

			    referenceLanguageName = (string)value["ReferenceLanguageName"];

			    #endregion ReferenceLanguageName

			    #region editingLanguageName

			    editingLanguageName = (string)value["EditingLanguageName"];

			    #endregion editingLanguageName

			    value.FreeAdditionalProperties();
			}
		}

		#endregion IHmiFolderObject Members

		#region Public Events

		/// <summary>
		/// Raised if the editing language will be changed.
		/// </summary>
		public event EventHandler          EditingLanguageChanging;

		/// <summary>
		/// Raised if the editing language was changed.
		/// </summary>
		public event EventHandler          EditingLanguageChanged;

		#endregion Public Events

		#region Public Properties
		public override String EditingLanguageName
		{
		    get
		    {
			    return editingLanguageName;
		    }
		    set
		    {
			    // Null and unchanged values are ignored, so no take-over, validation or events
			    // happen for them.
			    if(value != null && editingLanguageName != value)
			    {
				    #region Take over all changes on editing language

				    // Take-over is skipped on the first assignment, when no editing language is
				    // set yet. It is also skipped when no command router service is available.
				    if(editingLanguageName != null && UtahApplication.SnapinContext.GetService(typeof(ICommandRouter)) is ICommandRouter)
				    {
					    ((ICommandRouter)UtahApplication.SnapinContext.GetService(typeof(ICommandRouter))).EnforceTakeOver();
				    }

				    #endregion Take over all changes on editing language

				    #region Notify that editing language will be changed

				    if(EditingLanguageChanging != null)
				    {
					    EditingLanguageChanging(this, new EventArgs());
				    }

				    #endregion Notify that editing language will be changed
				    
				    #region Check for project language set

				    // Validation runs after the changing event but before any state is modified,
				    // so the field still holds the old name here.
				    CheckForValidityOfLangauge(value);
				    
				    #endregion Check for project language set

				    #region Change editing language

				    // PrepareModification comes before the field is written. The old name is kept
				    // so that OnObjectChanged can report the change together with its previous
				    // value.
				    PrepareModification();

				    string oldEditingLanguageName = editingLanguageName;
				    editingLanguageName = value;

				    OnObjectChanged("EditingLanguageName", oldEditingLanguageName);

				    #endregion Change editing language

				    #region Notify that editing language was changed

				    // Subscribers to this event already see the new name stored in the field.
				    if(EditingLanguageChanged != null)
				    {
					    EditingLanguageChanged(this, new EventArgs());
				    }

				    #endregion Notify that editing language was changed
			    }
		    }
		}
		#endregion Public Properties
	}
}
