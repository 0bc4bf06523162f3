/*
 * Extends the ASOM_v11 IPO event transform: after the inherited step succeeds, it reads the
 * execution count of the online object and records on the initializer whether real-time
 * calculation is distributed.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.Lang.Model.InformationSheet;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v12
{
	internal class IpoEvent : ASOM_v11.IpoEvent
	{
		public IpoEvent()
		{
			this.Parent = new SWEventDefinition();
		}

		#region overrides
		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer,
			 IPlusTransformatorPrivate transformator)
		{
			Error error = new Error();
			// A null initializer or source object returns InvalidArgument before the base
			// transform runs.
			if (esInitializer == null)
			{
				error.CompleteCode = (long)ErrorCode.InvalidArgument;
				return error;
			}

			if (splAsObject == null)
			{
				error.CompleteCode = (long)ErrorCode.InvalidArgument;
				return error;
			}

			error = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (error.Failed)
			{
				return error;
			}

			// DistribuateRealTimeCalc
			(IDataAccessResult dac, ushort nbrOfExecutions) = splAsObject.TryGetData<ushort>((uint)SPLAttributes.A_NExecutions);

			// The conversion is done up front because both branches below test the converted code.
			Error dacError = dac.ToOmspError();
			if (dac.Failed)
			{
				// A read that fails with ESInvalidMetaModelAccess is tolerated: the attribute is
				// left unset and the base result is returned; any other failure is returned as is.
				if(dacError.Code != ErrorCode.ESInvalidMetaModelAccess)
				{
					return dacError;
				}
			}
			else if(dacError.CompleteCode != (long)ErrorCode.InvalidOperation)
			{
				// More than one execution means distributed, e.g. 2 gives true while 1 or 0 gives
				// false; a successful read whose CompleteCode equals InvalidOperation skips this
				// write.
				esInitializer.SetAttributeValue(typeof(IIpoEventData), "DistributeRealTimeCalculation", nbrOfExecutions > (ushort)1);
			}
			return error;
		}
		#endregion overrides

	} // end IpoEvent
}
