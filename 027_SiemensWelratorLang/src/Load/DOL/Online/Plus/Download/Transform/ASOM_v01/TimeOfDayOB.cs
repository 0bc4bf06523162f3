using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Time of Day OB object.
	/// </summary>
	internal class TimeOfDayOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TimeOfDayOB"/> class.
		/// </summary>
		public TimeOfDayOB(): base()
		{
			Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var timeOfDayOBWriter = Guard.ThrowIfArgumentIsNotOfType<ITimeOfDayOBWriter>(simpleWriter, "simpleWriter");

			// The lookup result is checked first, so a failure writes no time-of-day links.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// Links are written in order and the first failure is returned; earlier ones stay set.
			// An empty list gives success.
			foreach (var link in eventLinks)
			{
				r = timeOfDayOBWriter.SetTimeOfDayEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
