using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Time Delay OB object.
	/// </summary>
	internal class TimeDelayOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TimeDelayOB"/> class.
		/// </summary>
		public TimeDelayOB(): base()
		{
			Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var timeDelayOBWriter = Guard.ThrowIfArgumentIsNotOfType<ITimeDelayOBWriter>(simpleWriter, "simpleWriter");

			// A failed link lookup is returned before anything is written to the time delay OB
			// writer.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// The first failed write stops the loop and is returned; links written before it stay
			// set. An empty list writes nothing and succeeds.
			foreach (var link in eventLinks)
			{
				// The link is narrowed to uint without a check, so negative values wrap around.
				r = timeDelayOBWriter.SetTimeDelayEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
