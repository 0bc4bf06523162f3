/*
 * Offers one parameterless Load call that returns nothing.
 */
namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;

internal interface IProjectOptionLoader
{
    void Load();
}
