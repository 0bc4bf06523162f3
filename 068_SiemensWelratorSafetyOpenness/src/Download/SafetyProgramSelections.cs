/*
 * Single-member enum; its default value 0 is ConsistentDownload.
 */
namespace Siemens.Welrator.Safety.Openness.Download
{
    public enum SafetyProgramSelections
    {
        ConsistentDownload = 0
    }
}
