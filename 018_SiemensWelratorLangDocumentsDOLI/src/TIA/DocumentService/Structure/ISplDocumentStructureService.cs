using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Structure
{
	/// <summary>
	/// Exposes structural information about <see cref="ISplDocument"/>s.
	/// </summary>
	public interface ISplDocumentStructureService
	{
		/// <summary>
		/// Gets the <see cref="ISwTarget"/> to the <see cref="SplDocumentId"/>.
		/// </summary>
		/// <param name="id">The identifier of the document.</param>
		/// <param name="swTarget">
		/// When this method returns, contains the <see cref="ISwTarget"/> that contains the document.
		/// This parameter is passed uninitialized.
		/// </param>
		/// <returns>
		/// <c>true</c> if a <see cref="ISwTarget"/> can be found; otherwise, <c>false</c>.
		/// </returns>
		bool TryGetSwTarget(SplDocumentId id, out ISwTarget swTarget);

		/// <summary>
		/// Gets the <see cref="ISwTarget"/> and <see cref="ISplSwUnit"/> to the <see cref="SplDocumentId"/>.
		/// </summary>
		/// <param name="id">The identifier of the document.</param>
		/// <param name="swTarget">
		/// When this method returns, contains the <see cref="ISwTarget"/> that contains the unit which contains the document.
		/// This parameter is passed uninitialized.
		/// </param>
		/// <param name="splSwUnit">
		/// When this method returns, contains the <see cref="ISplSwUnit"/> that contains the document.
		/// This parameter is passed uninitialized.
		/// </param>
		/// <returns>
		/// <c>true</c> if a <see cref="ISwTarget"/> and/or a <see cref="ISplSwUnit"/> can be found; otherwise, <c>false</c>.
		/// </returns>
		bool TryGetSplSwUnit(SplDocumentId id, out ISwTarget swTarget, out ISplSwUnit splSwUnit);
	}
}
