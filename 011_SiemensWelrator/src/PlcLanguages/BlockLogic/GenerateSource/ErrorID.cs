/*
 * Numeric error codes for source generation; only the first two values are explicit, and every
 * later member counts up by one.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Error IDs
    /// </summary>
    internal enum ErrorID
    {
        Undefined = 0,
        Openness_GenerateASCII_FileAlreadyExist = 1,
        /// <summary>
        /// Gets 2 from implicit numbering; inserting a member above this point shifts the value of
        /// every member after it.
        /// </summary>
        Openness_GenerateASCII_DirectoryNotExist ,
        GetAbsolutePath,
        Openness_GenerateASCII_WrongParameters,
        ObjectValidationFailed,
        Openness_FeedBack_UnSupportedObject,
        Openness_GenerateASCII_BlockIsDeleted,
        Openness_GenerateASCII_WrongParent,
        ProvidedBlocksWithDifferentLanguages,
        Openness_GenerateASCII_Extensions,
        Openness_GenerateASCII_Wrong_Extension,
        LibraryUDT_Not_Allowed,
        Openness_GenerateASCII_InternalError,
        Openness_GenerateASCII_TooLongName,
        UNAUTHORIZED_ACCESS,
        ValidateLengthOfBlock,
        FileNameNullOrEmpty,
        DependentBlocksWithDifferentLanguages,
        NoParameters,
        System,
        Opns_Fbk_EmptyBlockList,
        /// <summary>
        /// Counting on from 1, this last member has the value 22.
        /// </summary>
        Opns_Fbk_ArgumentNullWithArgumentName,
    }
}
