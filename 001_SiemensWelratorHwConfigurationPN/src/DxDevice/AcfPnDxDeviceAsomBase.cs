using System;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;

using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
	[Acf("AcfPnDxDeviceAsomBase", 14, 0, 0, 0)]
	public class AcfPnDxDeviceAsomBase : AcfSingletonBase
	{
		/// <summary>
		/// This object could be generated ond used inside the solution projet as well as it could be loaded as AcfPlugin and used in the external project
		/// </summary>
		private IAcfPnDxSdbStrategyDevice m_AsomStrategy;

		/// <summary>
		///     Default constructor
		/// </summary>
		/// <param name="acfInfo">The ACF info passed to the base class.</param>
		public AcfPnDxDeviceAsomBase(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		/// <summary>
		///     This method is called once after a new instance of the sub-grid object was created and registered in the
		///     'ACF'.
		/// </summary>
		/// <param name="mgr">The ACF 'Manager' instance used to register this type of sub-grid object.</param>
		public override void InitAcf(IAcfManager mgr)
		{
			// The base class is initialised before the null check, so it runs even when no manager
			// is given.
			base.InitAcf(mgr);

			if (mgr == null)
				return;

			InitActions(mgr.BaseActions);
		}

		/// <summary>
		///     This method is called once before the ACF instance is removed from the ACF database.
		/// </summary>
		/// <param name="mgr">The ACF 'Manager' instance used to remove this type of sub-grid object.</param>
		public override void PrepareRemove(IAcfManager mgr)
		{
		  // Base removal runs first, as in InitAcf, before the null check on the manager.
		  base.PrepareRemove(mgr);

			if (mgr == null)
				return;

			CloseActions(mgr.BaseActions);
		}

		/// <summary>
		///     Initializes methods in this ACF.
		/// </summary>
		/// <param name="actions">The actions.</param>
		protected virtual void InitActions(IBaseActions actions)
		{
			if (actions == null)
				return;

			// The name must match the one passed to UnregisterMethod in CloseActions.
			actions.RegisterMethod("GetIoDevParamDx", GenericMethodGetIoDevParamDx);
		}

		protected virtual void CloseActions(IBaseActions actions)
		{
			if (actions == null)
				return;

			actions.UnregisterMethod("GetIoDevParamDx");
		}

		/// <summary>
		/// The strategy is resolved per call and always cleared in finally, so no strategy outlives
		/// a single request.
		/// </summary>
		private void GenericMethodGetIoDevParamDx(IMethodData methodData) {
			try {
				if (methodData == null)
					return;

				InitStrategyObject(methodData.ConfigObject);
				if (m_AsomStrategy == null)
					return;

				// Station number
				int stationNumber = (int) methodData.Arguments["StationNumber"];

				// Initialize ASOM generator
				var generationHandler = new PnDxAsomGenerator(methodData.ConfigObject,m_AsomStrategy);

				// Generate a Parameter data object
				methodData.ReturnValue = generationHandler.GetIoDevParamData(stationNumber).ToByteArray;
			} catch (Exception exceptionInProgress) {
				// Every failure, including a missing argument, is rethrown wrapped with this
				// method name.
				throw new PNFunctionsException("GenericMethodGetIoDevParamDx", exceptionInProgress);
			} finally {
				RemoveStrategyObjects();
			}
		}

		private void InitStrategyObject(IConfigBase interfaceSubmodule) {
			// Becomes null when the named ACF is missing or does not implement the device
			// strategy; the caller then returns without a value.
			m_AsomStrategy = interfaceSubmodule.AcfManager.GetAcfByName("AcfPnDxAsomStrategyDevice") as IAcfPnDxSdbStrategyDevice;
		}

		private void RemoveStrategyObjects()
		{
			m_AsomStrategy = null;
		}
	}
}
