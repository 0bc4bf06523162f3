/*
 * Base contract that both the call-part and instruction-part contracts extend: a read-only
 * nullable UId and settable serialized part data.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentToIdentData.Interface
{
	internal interface IIdentToIdentDataInPart
	{
		int? UId { get; }

		PartDataCurrent PartData { get; set; }
	}
}
