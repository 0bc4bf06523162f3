/*
 * Untyped option values keyed by a string plus a context; enumerable as entries and clearable.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;

internal interface IProjectOptionStorage : IEnumerable<ProjectOptionEntry>
{
    void SetValue(string key, object context, object value);

    bool TryGetValue(string key, object context, out object value);

    void Remove(string key, object context);

    void Clear();
}
