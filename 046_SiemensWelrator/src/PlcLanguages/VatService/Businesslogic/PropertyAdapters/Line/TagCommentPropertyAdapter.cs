using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices;
using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.TagComments;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	/// <summary>
	/// Implementation of a PropertyAdapter that accesses the TagComment
	/// attribute of a line within a VAT.
	/// </summary>
	internal class TagCommentPropertyAdapter : CommentPropertyAdapterBase
	{
		#region Member variables

		private readonly ITagCommentAccess m_TagCommentAccess;
		/// <summary>
		/// Tracks whether OnTagCommentChanged is attached, so the tag comment source never gets it
		/// twice.
		/// </summary>
		private bool m_HasSignedInTagCommentAccessNotifications;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TagCommentPropertyAdapter"/> class.
		/// </summary>
		/// <param name="varLine">The <see cref="IVarLine"/> whose attribute
		/// shall be accessed via this PropertyAdapter.</param>
		public TagCommentPropertyAdapter(IVarLineInternal varLine)
			: base(varLine)
		{
			// The comment source is built per adapter and bound to this line, so it lives and dies
			// with the adapter.
			m_TagCommentAccess = new TagCommentAccess(varLine, new PropertyLoader(new GenericServiceProvider()));
		}

		#endregion

		#region Public method and properties

		#region Overrides

		#region PropertyAdapterBase

		/// <summary>
		/// Gets the ID of the attribute of the <see cref="VarLinePropertyAdapterBase.Line"/>
		/// that will be accessed by this PropertyAdapter.
		/// </summary>
		public override string AttributeId
		{
			get
			{
				return "TagComment";
			}
		}

		/// <summary>
		/// Holds the readonly state. Is true here.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Occurs when the value of a property is changed.
		/// This event signals that the property of the object
		/// this event is subscribed to has been changed.
		/// The property that has been changed is indicated
		/// by the PropertyAdapter.AttributeId field of the PropertyAdapterUpdateEventArgs.
		/// </summary>
		public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
		{
			// The subscription to the comment source is made lazily on the first listener, so an
			// adapter nobody watches holds no handler on it.
			add
			{
				base.PropertyChanged += value;
				SignInTagCommentAccessNotifications();
			}

			remove
			{
				base.PropertyChanged -= value;
				// Detaches from the comment source only once the last listener is gone; earlier
				// removals leave it attached.
				if (!HasSomeoneSignedInForPropertyChanged)
				{
					SignOutTagCommentAccessNotifications();
				}
			}
		}

		private void SignInTagCommentAccessNotifications()
		{
			if (!m_HasSignedInTagCommentAccessNotifications)
			{
				m_TagCommentAccess.CommentChanged += OnTagCommentChanged;
				m_HasSignedInTagCommentAccessNotifications = true;
			}
		}

		private void SignOutTagCommentAccessNotifications()
		{
			if (m_HasSignedInTagCommentAccessNotifications)
			{
				m_TagCommentAccess.CommentChanged -= OnTagCommentChanged;
				m_HasSignedInTagCommentAccessNotifications = false;
			}
		}

		/// <summary>
		/// Any comment change is forwarded as a change of this adapter's value, without comparing
		/// old and new text.
		/// </summary>
		private void OnTagCommentChanged(object sender, EventArgs e)
		{
			FirePropertyChangedEvent();
		}
		#endregion

		/// <summary>
		/// Gets or sets the value of the attribute of the <see cref="VarLinePropertyAdapterBase.Line"/>
		/// that is accessed by this PropertyAdapter. The type of the value determines the behavior
		/// of the PropertyAdapter. Values that fit the type specified by DataType can be used
		/// without additional type conversion. Values of other types are expected to be strings.
		/// In this case, a type conversion from and to strings is performed with the convert
		/// information available from the Line object. If the type conversion fails, a null value is returned.
		/// </summary>
		/// <value>An object of the type specified by the DataType property,
		/// or a string if the DataType is not driven by the Line attribute.</value>
		/// <exception cref="VatServiceInvalidOperationException">The PropertyAdapter is readonly.</exception>
		public override object PropertyValue
		{
			get
			{
				return this.m_TagCommentAccess.Comment;
			}

			set
			{
				// The tag comment is read-only here, matching ReadOnly, so any write throws
				// instead of being ignored.
				throw new VatServiceInvalidOperationException("Setting the readonly TagCommentPropertyAdapter is not allowed.");
			}
		}
		#endregion
		#endregion
	}
}
