/*
 * Adds a DownloadTime value to the v03 type-instance mapping transformation, with a v03 SWObject
 * as parent. After the base succeeds, the step runs only when the load context's download
 * attributes request SyncBeforeDownload. It then reads a PLC timestamp from attribute 8067,
 * converts it to engineering-system time, and stores it on the expando information.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03;
using Siemens.Welrator.PlcLanguages.PLInterface;



namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v04
{
	internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v03.TypeInstanceMapping
	{
		public TypeInstanceMapping()
		{
			this.Parent = new SWObject();
		}

		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			Error result = new Error();
			// Only the two data arguments are null-checked here, with -3. The transformator is
			// used further down without a null check.
			if (esInitializer == null)
			{
				result.CompleteCode = -3;
				return result;
			}
			if (splAsObject == null)
			{
				result.CompleteCode = -3;
				return result;
			}
			result = base.TransformAStoES(splAsObject, esInitializer, transformator);
			if (result.Failed)
			{
				return result;
			}
			// The transformator must be a PlusUploadAbstractTransformator, and its download
			// attributes must implement IMDDPlusServiceDownload. Otherwise the casts throw. A null
			// transformator fails here with a null reference.
			if (((Siemens.Welrator.PlcLanguages.BlockLogic.IMDDPlusServiceDownload)((PlusUploadAbstractTransformator)transformator).LoadContextData.MddService.DownloadAttributes).SyncBeforeDownload)
			{
				// TryGetData gives the access result and the Timestamp together. A failed read
				// ends the method with that error.
				var output = splAsObject.TryGetData<Timestamp>(8067u);
				var dataAccessResult = output.Item1;
				var ownTimestamp = output.Item2;
				if (dataAccessResult.Failed)
				{
					return dataAccessResult.ToOmspError();
				}

				// Code 10 from a non-failed read leaves DownloadTime unset and still returns the
				// base result.
				if (dataAccessResult.ToOmspError().CompleteCode != 10L)
				{
					// The signed 64-bit value is reinterpreted as unsigned before conversion, so
					// -1 becomes 18446744073709551615.
					var lastDownloadTime = ((ulong)ownTimestamp.Int64Value).ConvertPLCToESTime();
					esInitializer.SetAttributeValue(typeof(Siemens.Welrator.Lang.Model.Blocks.IExpandoInformationData), "DownloadTime", lastDownloadTime);

				}
			}
			// Returns the base result. The outcome of the timestamp read is not passed on.
			return result;

		}
	}
}
