using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle FLD-Boxen
	/// Siehe auch: 
	/// FLDEnBox.cs
	/// </summary>
	internal interface IFLDEnBoxGate : IFLDBoxGate, IFLDGate
	{
		/// <summary>
		/// Gets a value indicating whether this instance is one of the gates that always sets the ENO output,
		/// regardless of ENO input.
		/// </summary>
		/// <returns></returns>
		bool AlwaysSetEno();
		
		/// <summary>
		/// Converts the count input to a usable ident; countType reports the type after conversion,
		/// and afterConvertCallback lets the caller hook into the converted result.
		/// </summary>
		IIdent ConvertCount( DOL.DOLPrivate.FLDInterface.IFLDPartConnection countCon, IIdent countIn, IImplicitConvertHelper implicitConvertHelper, AfterConvertCallback afterConvertCallback, out TypeClass countType );
	}
}
