/*
 * VALID is 0, so a default value reads as valid; the two failure codes are 1 and 2.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal enum NumberValidationResult
    {
        VALID,
        BL_INVALID_BLOCK_NUMBER,
        BL_OBJECT_ALREADY_EXIST
    }
}
