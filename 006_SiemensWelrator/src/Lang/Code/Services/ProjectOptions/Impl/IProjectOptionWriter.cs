/*
 * Offers one parameterless Write call that returns nothing.
 */
namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;

internal interface IProjectOptionWriter
{
    void Write();
}
