using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Safety.Core;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Clipboard;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.DataBinding;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// The grid object associated with dataadapteritems from the <see cref="IFFailsafeCommonData"/>
	/// in the safety view
	/// </summary>
	internal class ProfiSafeGridObject : DomainGridObjectBase<IPropertyContainer>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="propertyContainer"></param>
		///
		// this class is a IDomainGridObject adapter class as we have a model
		// written and provided by another team that is holding
		// the data we would like to use
		public ProfiSafeGridObject(IPropertyContainer propertyContainer)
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
			// Only the ParameterStatus column has a tooltip. Every other column returns an empty
			// string.
			if (attributeId == "ParameterStatus")
			{
				// If the cell is not a status icon adapter, the tooltip is null.
				var statusIconAdapter = WrappedNode["ParameterStatus"] as FBaseIdStatusIconCellAdapter;
				return statusIconAdapter?.GetTooltipForCurrentStatus.ToString();
			}

			return string.Empty;
		}

		protected override bool OnIsAttributeReadOnly(string attributeId)
		{
			// This throws if the container has no property with this id. OnIsAttributeSupported is
			// the check for whether a property exists.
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
			// The grid object owns its container and disposes it when the container is disposable.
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
				// Each request returns a new clipboard source.
				return new SAEClipboardSource();
			}

			return null;
		}
	}
}
