using System;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.LREFToTextLadCall.Converter.Interface
{
	using OutputModel.DataInterface;

	/// <summary>
	/// The main Converter for NetLibraryElementCall from FLDLibraryElementCall.
	/// </summary>
	interface ILRefConverter
	{
		/// <summary>
		/// Builds the output data of a whole net from the filled input model.
		/// </summary>
		INetLibraryElementCallOutputData Convert();
	}
}
