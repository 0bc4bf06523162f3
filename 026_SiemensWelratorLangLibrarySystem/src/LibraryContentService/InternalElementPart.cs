using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
	#region Using Directives

	#endregion

	/// <summary>
	/// Represents an InternalElementPart object of the library
	/// </summary>
	internal sealed class InternalElementPart
	{
		#region Properties

		/// <summary>
		/// Gets or sets the value of the resource id of the name
		/// </summary>
		/// <remarks>
		/// The corresponding resource for read functions using this
		/// specific project data base because the resourceId of
		/// library instruction and types are not the same as the
		/// id of the data base in the native project.
		/// </remarks>
		public string DBDefaultNameResID
		{
			get;
			set;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Check the values of internalElementPart for equality to this
		/// </summary>
		public void CommonLibInfoIsEqual(InternalElementPart internalElementPart, string s7CodeBlockName, bool isLibraryScope)
		{
			// The check is only performed in library scope.
			if (!isLibraryScope)
			{
				return;
			}

			if (internalElementPart == null)
			{
				throw new ArgumentNullException("internalElementPart");
			}

			// Plain string comparison, so two nulls count as equal.
			if (internalElementPart.DBDefaultNameResID != DBDefaultNameResID)
			{
				throw new BlockLogicException("DBDefaultNameResID:" + internalElementPart.DBDefaultNameResID + " for Part: " + s7CodeBlockName + " not equal with stored DBDefaultNameResID:" + DBDefaultNameResID);
			}
		}

		#endregion
	}
}
