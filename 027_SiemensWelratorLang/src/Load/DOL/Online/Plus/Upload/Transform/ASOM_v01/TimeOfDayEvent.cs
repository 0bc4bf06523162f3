/*
 * Copies the attributes of a time-of-day event from an ASOM data mapper into an initialization
 * object. Scalar attributes are read one at a time with TryGetData, and the start time is built
 * from five subrange reads into an OBStarttime. Any read that fails ends the transform and returns
 * its error. A scalar read that reports ERR_ACCESS_TO_EXTERNAL leaves that attribute unset while
 * the later reads still run. For the start time components, the same code ends the transform
 * without setting Start.
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.ASOM_v01
{
	using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
    using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.PlcLanguages.LanguageManagement;
    using Siemens.Automation.OMSPlus.Managed;

	/// <summary>
	/// Transformer typed on SWEventDefinition; TransformAStoES is the only member it overrides.
	/// </summary>
	internal class TimeOfDayEvent : Transformer<SWEventDefinition>
	{
		public TimeOfDayEvent()
		{
			// Each instance gets its own SWEventDefinition as Parent, created once at
			// construction.
			Parent = new SWEventDefinition();
		}

		/// <summary>
		/// Returns INVALID_HANDLE when either argument is null, checking esInitializer first.
		/// Otherwise it returns the first failed read's error, or on success the Error from the
		/// last GetValue call, which is the seconds read.
		/// </summary>
		internal override Error TransformAStoES(IAsDataMapper splAsObject, IInitializationData esInitializer, IPlusTransformatorPrivate transformator)
		{
			// Default result, replaced below either by an INVALID_HANDLE code or by the subrange
			// reads.
			Error executionError = new Error();


			if (esInitializer == null)
				executionError.CompleteCode = (long)ErrorCode.INVALID_HANDLE;
			else
			{
				if (splAsObject == null)
					executionError.CompleteCode = (long)ErrorCode.INVALID_HANDLE;
				else
				{
                    (IDataAccessResult result, int nExecution) = splAsObject.TryGetData<int>(2092u);
					if (result.Failed)
						return result.ToOmspError();

					// ToOmspError is checked again because a result that did not fail can still
					// carry ERR_ACCESS_TO_EXTERNAL; in that case Execution is left unset and the
					// transform goes on.
					if (result.ToOmspError().Code != ErrorCode.ERR_ACCESS_TO_EXTERNAL)
						esInitializer.SetAttributeValue(typeof(ITimeOfDayEventData), "Execution", nExecution);

                    bool bLocalTime;
                    (result, bLocalTime) = splAsObject.TryGetData<bool>(3411u);
                    if (result.Failed)
						return result.ToOmspError();

					if (result.ToOmspError().Code != ErrorCode.ERR_ACCESS_TO_EXTERNAL)
						esInitializer.SetAttributeValue(typeof(ITimeOfDayEventData), "LocalTime", bLocalTime);
                    
					int nState;
					(result, nState) = splAsObject.TryGetData<int>(2095u);
					if (result.Failed)
						return result.ToOmspError();

					if (result.ToOmspError().Code != ErrorCode.ERR_ACCESS_TO_EXTERNAL)
						esInitializer.SetAttributeValue(typeof(ITimeOfDayEventData), "State", nState);

                    byte uThreshold;
                    (result, uThreshold) = splAsObject.TryGetData<byte>(2096u);
                    if (result.Failed)
						return result.ToOmspError();

					// Threshold is written on IOrganizationBlockEventDataAttributes rather than
					// ITimeOfDayEventData, and the byte is widened to int, so 200 stays 200.
					if (result.ToOmspError().Code != ErrorCode.ERR_ACCESS_TO_EXTERNAL)
						esInitializer.SetAttributeValue(typeof(IOrganizationBlockEventDataAttributes), "Threshold", (int)uThreshold);

                    int nWeekday;
                    (result, nWeekday) = splAsObject.TryGetData<int>(2094u);
                    if (result.Failed)
						return result.ToOmspError();
					
					if (result.ToOmspError().Code != ErrorCode.ERR_ACCESS_TO_EXTERNAL)
						esInitializer.SetAttributeValue(typeof(ITimeOfDayEventData), "Weekday", nWeekday);

					// Two-element access path: element 0 stays fixed for all five reads, and
					// element 1 is replaced before each read to pick the component named in the
					// comment above it.
					uint[] arrayData = new uint[2];
					// One Value is reused for all five reads and disposed when the block ends,
					// including on every early return inside it.
					using (Value omsValue = new Value())
					{
						//Year
						arrayData[0] = 2093u;
						// Components start at zero, but every read error returns before
						// OBStarttime is built, so a defaulted zero is never passed on after a
						// failed read.
						ushort year = 0;
                        arrayData[1] = 4208u;
						executionError = splAsObject.GetVariableSubrange(arrayData, omsValue);
						if (executionError.Failed)
							return executionError;
                        // Unlike the scalar attributes above, ERR_ACCESS_TO_EXTERNAL here aborts
                        // the transform and becomes the result, so Start stays unset and the later
                        // components are not read.
                        if (executionError.CompleteCode == (long)ErrorCode.ERR_ACCESS_TO_EXTERNAL)
                            return executionError;
						executionError = omsValue.GetValue(ref year);
						if (executionError.Failed)
							return executionError;

						//Month
						byte month = 0;
                        arrayData[1] = 4209u;
						executionError = splAsObject.GetVariableSubrange(arrayData, omsValue);
						if (executionError.Failed)
							return executionError;
                        if (executionError.CompleteCode == (long)ErrorCode.ERR_ACCESS_TO_EXTERNAL)
                            return executionError;
						executionError = omsValue.GetValue(ref month);
						if (executionError.Failed)
							return executionError;

						//Hour
						byte hour = 0;
                        arrayData[1] = 4211u;
						executionError = splAsObject.GetVariableSubrange(arrayData, omsValue);
						if (executionError.Failed)
							return executionError;
                        if (executionError.CompleteCode == (long)ErrorCode.ERR_ACCESS_TO_EXTERNAL)
                            return executionError;
						executionError = omsValue.GetValue(ref hour);
						if (executionError.Failed)
							return executionError;

						//Minute
						byte minute = 0;
                        arrayData[1] = 4212u;
						executionError = splAsObject.GetVariableSubrange(arrayData, omsValue);
						if (executionError.Failed)
							return executionError;
                        if (executionError.CompleteCode == (long)ErrorCode.ERR_ACCESS_TO_EXTERNAL)
                            return executionError;
						executionError = omsValue.GetValue(ref minute);
						if (executionError.Failed)
							return executionError;

						//Second
						byte second = 0;
                        arrayData[1] = 4210u;
						executionError = splAsObject.GetVariableSubrange(arrayData, omsValue);
						if (executionError.Failed)
							return executionError;
                        if (executionError.CompleteCode == (long)ErrorCode.ERR_ACCESS_TO_EXTERNAL)
                            return executionError;
						executionError = omsValue.GetValue(ref second);
						if (executionError.Failed)
							return executionError;
						
						// OBStarttime takes hour, minute, second, month and year in that argument
						// order, which differs from the order of the reads above.
						esInitializer.SetAttributeValue(typeof(ITimeOfDayEventData), "Start", new OBStarttime(hour, minute, second, month, year));
					}
				}
			}

			// Reached only after a successful start-time read or after one of the INVALID_HANDLE
			// branches; every other path returns early.
			return executionError;
		}
	}
}
