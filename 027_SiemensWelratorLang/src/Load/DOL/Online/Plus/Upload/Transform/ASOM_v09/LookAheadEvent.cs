/*
 * Adds two attributes to the LookAheadEvent transform. After the base steps succeed, it reads 8501
 * into ExecutedOnCore and 8441 into MaximumCycleLoad on the initializer. Unlike IpoEvent, any
 * failed read aborts and returns that read's error. Transformator registers it under key 8439.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v08;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
{
	internal class LookAheadEvent : ASOM_v08.LookAheadEvent
	{
		#region Constructors
		public LookAheadEvent()
		{
			Parent = new SWEventDefinition();
		}// LookAheadEvent
		#endregion

		#region Methods
		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = default(Error);
			// If either argument is null, the method returns CompleteCode -3 without calling the
			// base transform.
			if (esInitializer == null)
			{
				result.CompleteCode = -3L;
				return result;
			}
			if (splAsObject == null)
			{
				result.CompleteCode = -3L;
				return result;
			}

			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}

			// ExecutedOnCore is written before the second read. If that read fails, the error is
			// returned with the first attribute already set on esInitializer.
			var coreData = splAsObject.TryGetData<ushort>(8501u);
			IDataAccessResult accessResult = coreData.Item1;
			ushort executedOnCore = coreData.Item2;
			if (accessResult.Failed)
			{
				return accessResult.ToOmspError();
			}
			// A successful read with CompleteCode 10 skips the write but lets the method continue
			// to the next attribute.
			if (accessResult.ToOmspError().CompleteCode != 10L)
			{
				esInitializer.SetAttributeValue(typeof(ILookAheadEventData), "ExecutedOnCore", executedOnCore);
			}

			var loadData = splAsObject.TryGetData<ushort>(8441u);
			accessResult = loadData.Item1;
			// The ushort that was read is widened to uint here, so MaximumCycleLoad is handed on
			// as a uint.
			uint maximumCycleLoad = loadData.Item2;
			if (accessResult.Failed)
			{
				return accessResult.ToOmspError();
			}
			if (accessResult.ToOmspError().CompleteCode != 10L)
			{
				esInitializer.SetAttributeValue(typeof(ILookAheadEventData), "MaximumCycleLoad", maximumCycleLoad);
			}
			return result;
		}// TransformAStoES
		#endregion
	}// class LookAheadEvent
}// namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v09
