using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using ISynchronousCycleOBWriter = Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03.ISynchronousCycleOBWriter;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Synchronous Cycle OB object.
	/// </summary>
	internal class SynchronousCycleOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SynchronousCycleOB"/> class.
		/// </summary>
		public SynchronousCycleOB(): base()
		{
			Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var synchronousCycleOBWriter = Guard.ThrowIfArgumentIsNotOfType<ISynchronousCycleOBWriter>(simpleWriter, "simpleWriter");

			// The result is checked before the links are used, so a failed lookup writes no
			// synchronous cycle events at all.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// The first write that fails stops the loop and is returned; links already written
			// before it remain set on the writer. An empty list succeeds.
			foreach (var link in eventLinks)
			{
				// The link is cast to uint without a range check; negative values wrap around to
				// large unsigned numbers.
				r = synchronousCycleOBWriter.SetSynchronousCycleEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
