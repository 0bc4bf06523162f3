/*
 * Adapts a signature property container to a grid row that never has children. Read-only and
 * supported state come straight from the container's properties, and the container and a new
 * clipboard source are handed out as services. Tooltips are chosen per column: the status column
 * compares the online and offline signatures, the description column depends on the container's
 * runtime type, and the version check column follows a boolean property. Each tooltip text is
 * built from a resource key resolved against FailsafeGeneralLeaf.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable.Handlers;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FBL;
using Siemens.Welrator.Safety.UI.Clipboard;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.DataBinding;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// The grid object associated with dataadapteritems from the <see cref="ISegmentTable"/>
	/// in the safety view
	/// </summary>
	internal class SignatureObject : DomainGridObjectBase<IPropertyContainer>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyContainer"></param>
		///
		// this class is a IDomainGridObject adapter class as we have a model
		// written and provided by another team that is holding
		// the data we would like to use
		public SignatureObject(IPropertyContainer propertyContainer)
				:
						base(propertyContainer, null)
		{
		}

		protected override IDomainGridObjectCollection OnGetChildren(string policy)
		{
			return null;
		}

		protected override string OnGetTooltip(string attributeId)
		{
			if (attributeId == "Status")
			{
				// Both signature values are cast straight to int, so the container must hold boxed
				// int values here; a null or any other type throws instead of yielding a tooltip.
				var onlineSignature = (int)WrappedNode["OnlineSignature"].PropertyValue;
				var offlineSignature = (int)WrappedNode["OfflineSignature"].PropertyValue;

				// For example, online 5 and offline 5 give the equal text, while online 5 and
				// offline 7 give the different text.
				if (onlineSignature == offlineSignature)
				{
					return new MultiLanguageString("TooltipSignatureEqual", typeof(FailsafeGeneralLeaf)).ToString();
				}
				else
				{
					return new MultiLanguageString("TooltipSignatureDifferent", typeof(FailsafeGeneralLeaf)).ToString();
				}
			}

			if (attributeId == "Description")
			{
				// The exact runtime type of the wrapped container decides the text.
				return ToolTipForForSignatures(WrappedNode.GetType());
			}
			if (attributeId == "VersionCheck")
			{
				// The property is unboxed as bool: true selects the equal text and false the
				// different text.
				return
					new MultiLanguageString(
						(bool)WrappedNode["VersionCheck"].PropertyValue
						? "TooltipVersionCheckEqual"
						: "TooltipVersionCheckDifferent",
						typeof(FailsafeGeneralLeaf)).ToString();
			}
			// Columns other than Status, Description and VersionCheck get an empty tooltip.
			return string.Empty;
		}

		/// <summary>
		/// Types are compared with ==, so only exact matches pick a specific text; subclasses and
		/// any other container type get the generic description tooltip.
		/// </summary>
		private string ToolTipForForSignatures(System.Type typeOfPropertyContainer)
		{
			if (typeOfPropertyContainer == typeof(SoftwareSignatureGridPropertyContainer))
			{
				return new MultiLanguageString("ToolTipSoftwareSignature", typeof(FailsafeGeneralLeaf)).ToString();
			}
			if (typeOfPropertyContainer == typeof(HardwareSignatureGridPropertyContainer))
			{
				return new MultiLanguageString("ToolTipHardwareSignature", typeof(FailsafeGeneralLeaf)).ToString();
			}
			if (typeOfPropertyContainer == typeof(CommunicationAddressSignatureGridPropertyContainer))
			{
				return new MultiLanguageString("ToolTipCommunicationAddressSignature", typeof(FailsafeGeneralLeaf)).ToString();
			}

			return new MultiLanguageString("TooltipDescription", typeof(FailsafeGeneralLeaf)).ToString();
		}

		/// <summary>
		/// Read-only state is that of the container property with the same id as the column.
		/// </summary>
		protected override bool OnIsAttributeReadOnly(string attributeId)
		{
			return WrappedNode[attributeId].ReadOnly;
		}

		protected override bool OnIsAttributeSupported(string attributeId)
		{
			return WrappedNode.Properties.Contains(attributeId);
		}

		protected override bool OnIsStructured
		{
			get { return false; }
		}

		protected override void OnDispose()
		{
			// The row disposes the wrapped container with itself, but only when the container
			// implements IDisposable.
			var disposable = WrappedNode as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		/// <summary>
		/// See <see cref="IDomainGridObject.OnGetService"/>
		/// </summary>
		/// <param name="serviceType"></param>	
		protected override object OnGetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyContainer))
			{
				return WrappedNode;
			}

			if (serviceType == typeof(IClipboardSource))
			{
				// A new clipboard source is created on every request.
				return new SAEClipboardSource();
			}

			return null;
		}
	}
}
