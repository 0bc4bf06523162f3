/*
 * Base class for participants-grid adapters. It only stores the grid business wrapper that
 * subclasses use to read and write MRP domain, ring-port and device-name data.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.DataContractUtility.AdapterPropertyBLLayer;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
	internal abstract class ParticipantsGridPropertyAdapterBase : PnIoCommonCommandBaseAdapter
	{
		/// <summary>
		/// Set once in the constructor; a null wrapper is not rejected here.
		/// </summary>
		internal DomainRingParticipantsGridBLWrapper BLWrapper { get; private set; }

		protected ParticipantsGridPropertyAdapterBase(DomainRingParticipantsGridBLWrapper bLWrapper, IHwcnCommonCommandPropertyContainer owner, string propertyName, ICoreObject hardwareObject)
			: base(owner, propertyName, hardwareObject)
		{
			BLWrapper = bLWrapper;
		}
	}
}
