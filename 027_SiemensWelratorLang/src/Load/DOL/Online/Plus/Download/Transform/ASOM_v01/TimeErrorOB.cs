using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Time Error OB object.
	/// </summary>
	internal class TimeErrorOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TimeErrorOB"/> class.
		/// </summary>
		public TimeErrorOB(): base()
		{
			Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var timeErrorOBWriter = Guard.ThrowIfArgumentIsNotOfType<ITimeErrorOBWriter>(simpleWriter, "simpleWriter");

			// A failed lookup is returned before any time error link reaches the writer.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// The writes happen in order, and the first failure ends the loop and is returned with
			// earlier links left in place. An empty list succeeds.
			foreach (var link in eventLinks)
			{
				r = timeErrorOBWriter.SetTimeError((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
