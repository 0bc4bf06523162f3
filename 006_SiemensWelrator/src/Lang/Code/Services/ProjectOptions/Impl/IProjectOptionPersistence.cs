/*
 * Stores project option entries and loads them back as a sequence.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;
    
internal interface IProjectOptionPersistence
{
    void Store(IEnumerable<ProjectOptionEntry> entries);
    
    IEnumerable<ProjectOptionEntry> Load();
}
