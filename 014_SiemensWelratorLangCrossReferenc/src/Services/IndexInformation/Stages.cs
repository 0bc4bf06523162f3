/*
 * Index information stages, numbered from zero in declaration order.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.IndexInformation
{
    internal enum Stages
    {
        StageFix,
        StageVar,
        StageIndices,
    }
}
