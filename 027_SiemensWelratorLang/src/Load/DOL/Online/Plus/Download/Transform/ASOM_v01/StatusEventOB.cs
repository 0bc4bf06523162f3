using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Status Event OB object.
	/// </summary>
	internal class StatusEventOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StatusEventOB"/> class.
		/// </summary>
		public StatusEventOB(): base()
		{
			this.Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var statusEventOBWriter = Guard.ThrowIfArgumentIsNotOfType<IStatusEventOBWriter>(simpleWriter, "simpleWriter");

			// The overall result is checked before any link is written, so a failed lookup leaves
			// the status event OB writer untouched.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// Links are written one by one and the first failure is returned as is; links written
			// before it stay set. No links means plain success.
			foreach (var link in eventLinks)
			{
				// The cast to uint is unchecked, so a negative link becomes a large unsigned value
				// instead of raising an error.
				r = statusEventOBWriter.SetStatusEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
