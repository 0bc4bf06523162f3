using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.IdentDataToIdent.Interface
{
	/// <summary>
	/// The base data of a part during conversion; UId is read-only.
	/// </summary>
	internal interface IIdentDataToIdentInPart
	{
		/// <summary>The uId of the usable IFLDPart implementation, not meant to be modified this way!!!</summary>
		Nullable<int> UId{ get; }

		/// <summary>
		/// The data of the part as read from the exchanged format.
		/// </summary>
		PartDataCurrent PartData { get; set; }

		/// <summary>
		/// Template types of the part.
		/// </summary>
		IList<TemplateTypeContainerEOM> TemplateTypes { get; set; }
	}
}
