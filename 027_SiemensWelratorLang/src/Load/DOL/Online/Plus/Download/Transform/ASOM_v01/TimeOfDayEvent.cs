/*
 * Copies an ES object's time-of-day event settings to an AS time-of-day event writer.
 * TransformEStoAS takes the threshold from the organization block event data attribute set. It
 * then takes execution, local time, state, weekday and start time from the time-of-day event data
 * set, calling one writer setter per value. Steps run in a fixed order and the first failed result
 * is returned at once, leaving later values unwritten.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	internal class TimeOfDayEvent: Transformer<SWEventDefinition>
	{
		public TimeOfDayEvent(): base()
		{
			this.Parent = new SWEventDefinition();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			// Throws unless the writer also implements ITimeOfDayEventWriter, which every setter
			// below relies on.
			var timeOfDayEventWriter = Guard.ThrowIfArgumentIsNotOfType<ITimeOfDayEventWriter>(simpleWriter, "simpleWriter");

			var organizationBlockEventDataAttributes =
				esObject.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes)) as IOrganizationBlockEventDataAttributes;
			// A missing attribute set gives a generic failure before anything is written.
			if (organizationBlockEventDataAttributes == null)
			{
				return DataAccessResult.Failure();
			}

			var r = timeOfDayEventWriter.SetThreshold((byte)organizationBlockEventDataAttributes.Threshold);
			if (r.Failed)
			{
				return r;
			}

			var timeOfDayEventDataAttributes = esObject.GetAttributeSet(typeof(ITimeOfDayEventData)) as ITimeOfDayEventData;
			if (timeOfDayEventDataAttributes == null)
			{
				// Failing here leaves the threshold already written to the writer.
				return DataAccessResult.Failure();
			}

			r = timeOfDayEventWriter.SetExecution(timeOfDayEventDataAttributes.Execution);
			if (r.Failed)
			{
				return r;
			}

			r = timeOfDayEventWriter.SetLocalTime(timeOfDayEventDataAttributes.LocalTime);
			if (r.Failed)
			{
				return r;
			}

			r = timeOfDayEventWriter.SetState(timeOfDayEventDataAttributes.State);
			if (r.Failed)
			{
				return r;
			}

			r = timeOfDayEventWriter.SetWeekday(timeOfDayEventDataAttributes.Weekday);
			if (r.Failed)
			{
				return r;
			}

			// The start time is written last, and its result is the method's result.
			return SetObStartTime(timeOfDayEventWriter, timeOfDayEventDataAttributes.Start);
		}

		/// <summary>
		/// Writes year, month, day, hour and minute in that order, narrowing the year to ushort and
		/// the other fields to byte, and stops at the first failed setter.
		/// </summary>
		private static IDataAccessResult SetObStartTime(ITimeOfDayEventWriter writer, OBStarttime startTime)
		{
			var r = writer.SetStartYear((ushort)startTime.Year);
			if (r.Failed)
			{
				return r;
			}
			r = writer.SetStartMonth((byte)startTime.Month);
			if (r.Failed)
			{
				return r;
			}
			r = writer.SetStartDay((byte)startTime.Day);
			if (r.Failed)
			{
				return r;
			}
			r = writer.SetStartHour((byte)startTime.Hour);
			if (r.Failed)
			{
				return r;
			}
			return writer.SetStartMinute((byte)startTime.Minute);
		}
	}
}
