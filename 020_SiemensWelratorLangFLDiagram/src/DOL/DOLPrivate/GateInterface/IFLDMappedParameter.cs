using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle MappedParameter die in XML definiert werden.
	/// </summary>
	internal interface IFLDMappedParameter
	{
		/// <summary>
		/// Gets the UId of the Pin to wich this MappedParameter applies
		/// </summary>
		IFLDPartConnectionInternalUId ParameterName { get; }
		/// <summary>
		/// Gets the name of the XML parameter name that corresponds to this MappedParameter
		/// </summary>
		string XMLParameterName { get; }

	}
}
