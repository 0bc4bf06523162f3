using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement
{
    /// <summary>
    /// This interface provides functions on the STLStatement class available in the BlockLogic.
    /// </summary>
    public interface IAwlStatementInternal : IAwlStatement
    {
        /// <summary>
        /// Gets or sets the net Id.
        /// </summary>
        Int32 NetID { get; set; }

        /// <summary>
        /// Gets or sets the uid provider.
        /// </summary>
        /// <value>The uid provider.</value>
        IUIdProvider UIdProvider { get; set; }

        /// <summary>
        /// Gets or sets the access.
        /// </summary>
        /// <value>The access.</value>
        AwlAccess Access { get; set; }

        /// <summary>
        /// Updates the cross refrence locations.
        /// </summary>
        /// <param name="respectLogOnlyError">Whether already logged errors should be respected.</param>
        /// <returns>True if crossref locations were updated, false otherwise.</returns>
        //
        // Summary:
        //     Updates the cross refrence locations.
        //
        // Returns:
        //     True if crossref locations were updated, false otherwise.
        bool UpdateXRefLocations(bool respectLogOnlyError = true);

        /// <summary>
        /// Creates ident ref that is necessary for the indirekt access operands and points to the memory cell or the register
        /// </summary>
        void CreateSpecialIndirektIdentIfNeeded(IIdentManagerExternal identManager);

        /// <summary>
        /// Add comments to this STLStatement object
        /// </summary>
        /// <param name="dictID">DictId which will be used to refer to the comment</param>
        /// <param name="comment">comment string</param>
        /// <param name="commentPos">Position of the comment in the operand string to be compiled</param>
        /// <param name="numBls">Line Feed count</param>
        /// <param name="numCrs">Carriage return count</param>
        /// <param name="commentType">Type of comment</param>
        /// <param name="uid">The unique identification of the declaration the comment belongs to.</param>
        void AddComment(int dictID, string comment, int commentPos, int numBls, int numCrs, TokenType commentType, int uid);
    }
}
