using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.PlusCodeGenerator
{
  /// <summary>
	/// interface for the codegenerator using the codegen.dll
	/// </summary>
	public interface IPlusCodegenerator
	{
		/// <summary>
		/// Creates the binary.
		/// </summary>
		/// <param name="plusStatements">The instructions to verify.</param>
		/// <param name="codeBinary">The code binary.</param>
		/// <returns></returns>
		bool CreateBinary(IList<IBaseStatement> plusStatements, out byte[] codeBinary);

		/// <summary>
		/// Creates the binary.
		/// </summary>
		/// <param name="plusStatements">The instructions to verify.</param>
		/// <param name="codeBinary">The code binary.</param>
		/// <param name="usedRessources">The local used ressources for this IIdent. So they can be used to generate constants.</param>
		/// <returns></returns>
		bool CreateBinary(IList<IBaseStatement> plusStatements, out byte[] codeBinary, out LocalNativeRessources usedRessources);

		/// <summary>
		/// Gets binary code for an Ident.
		/// <para>
		/// The Ident has to have the form of an Instance or BlockIdent.
		/// </para>
		/// </summary>
		/// <param name="ident">An <see cref="Siemens.Simatic.Lang.IdentManager.DOLExternal.Ident.IIdent"/> instance.</param>
		/// <param name="codeBinary">The code binary.</param>
		/// <returns>True if successful.</returns>
		bool CreateBinary(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out byte[] codeBinary);

		/// <summary>
		/// Gets the call statements.
		/// </summary>
		/// <param name="codeBinary">byte list containing executable block code.</param>
		/// <param name="plusStatementFactory">Used to create the statement. To get the access to the creation of statements.</param>
		/// <param name="identManager">The identmanager is needed to do some behind the scenes ident management.</param>
		/// <returns>list of <see cref="IPlusStatement"/></returns>
		IList<IPlusStatement> GetCallStatements(byte[] codeBinary, IPlusStatementFactory plusStatementFactory, IIdentManagerExternal identManager);

		/// <summary>
		/// Gets the highest language level.
		/// </summary>
		/// <param name="codeBinary">The code binary.</param>
		/// <returns>int value of highest used language level</returns>
		int GetHighestLanguageLevel(byte[] codeBinary);

		/// <summary>
		/// Returns the binarycompilerversion of the blockheader as a byte array
		/// </summary>
		/// <param name="constantsBinary">The byte array of the block</param>
		/// <returns>byte array representing the binary compiler version or null if the binary did not change the compiler version from 1</returns>
		byte[] GetBinaryCompilerVersion(byte[] constantsBinary);

		/// <summary>
		/// Returns an <see cref="IImmediateLongTable"/>
		/// </summary>
		/// <returns>A instance of <see cref="IImmediateLongTable"/>.</returns>
		IImmediateLongTable GetImmediateLongTable();
	}
}
