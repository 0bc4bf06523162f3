/*
 * Result codes for document operations; Failure is listed first, so it is the default value zero.
 */
namespace Siemens.Welrator.Lang.Documents.DAC
{
    internal enum DocumentErrorCodes
    {
        Failure,
        None
    }
}
