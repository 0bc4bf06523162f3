/*
 * Splits the array declaration of a data block's "THIS" member into separate property adapters:
 * lower bound, element type and upper bound. Derived adapters read the declaration through
 * ThisMember, which looks up the child named "THIS" in MemberView. When RegisterEvents(true) runs,
 * the base subscribes to MemberView.Changed. It passes on only Type changes of that member as this
 * adapter's property-changed event, so each derived adapter re-reads its value after the
 * declaration is edited. MemberView must be set before ThisMember or RegisterEvents is used.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.AwcBridge;
using Siemens.Automation.Basics.DataBinding;
using static Siemens.Automation.DomainModel.OnlineObjectData;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainServices.Online.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal abstract class ArrayDataBlockAdapterBase :
		PropertyAdapterBaseMovedFromBlockInterface
	{
		/// <summary>
		/// The group names are used both to build the pattern below and by derived classes reading
		/// Match.Groups, so the two stay in step.
		/// </summary>
		protected const string s_GroupUpperBound = "UpperBound";
		protected const string s_GroupDataType = "DataType";
		/// <summary>
		/// Regular expression provides two named subgroups, named "upper bound" and "data type".
		/// This should be used for the HTML page only (property row has own two controls).
		/// </summary>
		protected static readonly Regex s_RegexArrayDBType = new Regex(@"Array\s*\[0\s*..\s*(?<" + s_GroupUpperBound + @">[0-9]+)\]\s*of\s*(?<" + s_GroupDataType + @">\""?\w+\""?)");


		/// <summary>
		/// The heading is optional and is only handed to the base constructor.
		/// </summary>
		protected ArrayDataBlockAdapterBase(ICoreObject propertyOwner, string propertyName, Type propertyType, string heading = null)
			: base(propertyOwner, propertyName, propertyType, heading)
		{
		}

		/// <summary>
		/// Provides direct access to the member "THIS" of the member view.
		/// </summary>
		internal IMember ThisMember
		{
			get
			{
				if (MemberView == null)
				{
					throw new InvalidOperationException("This property adapter is not initialized correctly: property 'MemberView' is not set!");
				}
				// Looks the member up by the literal child name "THIS", which carries the whole
				// array declaration that the derived adapters parse.
				return MemberView.Children["THIS"];
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "Key will never be null, because it is a string constant.")]
		protected override IMemberStructuralView MemberView
		{
			get
			{
				// Every read sets DisableVersioningChecks to false before returning the view, so
				// callers get a view with versioning checks on even if another caller switched
				// them off.
				base.MemberView.DisableVersioningChecks = false;
				return base.MemberView;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "Value is the event publisher, it must not be null.")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "value is used for equal checking only.")]
		protected override void RegisterEvents(bool register)
		{
			// Register and unregister both go through MemberView, so the view must still be the
			// same one when unregistering, or the handler stays attached.
			if (register)
			{
				MemberView.Changed += this.OnMemberViewChanged;
			}
			else
			{
				MemberView.Changed -= this.OnMemberViewChanged;
			}
		}

		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "0",
			Justification = "This parameter is only useful for future changes.")]
		[SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "checked for null and throw an ArgumentException"),
		SuppressMessage(
			"Microsoft.Design",
			"CA1062:Validate arguments of public methods",
			MessageId = "1",
			Justification = "checked for null and throw an ArgumentException")]
		private void OnMemberViewChanged(object sender, ChangedEventArgs e)
		{
			if (sender == null)
			{
				throw new ArgumentNullException("sender");
			}
			if (e == null)
			{
				throw new ArgumentNullException("e");
			}

			// Name == "THIS"
			// via external interface TypeName is "Array or "UDT
			// via internal interface TypeData is ok
			if (!e.MemberID.Equals(ThisMember.MemberID) || 
				!e.HasChanged(MemberProperty.Type))
			{
				// Ignores changes to other members and to properties other than Type, so unrelated
				// edits do not make the adapters refresh.
				return;
			}

			// Each derived adapter has its own subscription, so each one raises its own refresh
			// from this one Type change.
			FirePropertyChangedEvent();
		}
	}
}
