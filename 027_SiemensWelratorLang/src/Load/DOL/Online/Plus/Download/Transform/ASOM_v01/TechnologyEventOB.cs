using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Bsm;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01
{
	/// <summary>
	/// The transformation of an ES OB object for a non-compacted store data record to an AS Technology Event OB object.
	/// </summary>
	internal class TechnologyEventOB: Transformer<OB>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TechnologyEventOB"/> class.
		/// </summary>
		public TechnologyEventOB(): base()
		{
			Parent = new OB();
		}

		/// <inheritdoc cref="Transformer.TransformEStoAS"/>
		internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
		{
			Guard.ThrowIfArgumentIsNull(esObject, "esObject");
			Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
			Guard.ThrowIfArgumentIsNull(transformator, "transformator");
			var technologyEventOBWriter = Guard.ThrowIfArgumentIsNotOfType<ITechnologyEventOBWriter>(simpleWriter, "simpleWriter");

			// The lookup result comes first in the tuple and is checked before the links, so a
			// failure writes no technology events.
			var events = Parent.GetEventLinks(esObject, transformator);
			var r = events.Item1;
			var eventLinks = events.Item2;

			if (r.Failed)
			{
				return r;
			}

			// The writes happen in list order and the first failure is returned; earlier links
			// stay written. An empty list gives success.
			foreach (var link in eventLinks)
			{
				// The cast to uint is unchecked, so a negative link wraps to a large unsigned
				// value instead of failing.
				r = technologyEventOBWriter.SetTechnologyEvent((uint)link);
				if (r.Failed)
				{
					return r;
				}
			}

			return DataAccessResult.Success();
		}
	}
}
