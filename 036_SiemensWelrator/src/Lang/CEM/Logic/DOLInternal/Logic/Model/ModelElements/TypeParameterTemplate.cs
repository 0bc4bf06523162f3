/*
 * Describes a type parameter template: a name, its template position and the type classes it
 * allows, all read-only after construction. Only allowedTypes is checked for null, so the name may
 * be null, and an empty list is accepted and stored as passed.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements
{
    public class TypeParameterTemplate
    {
        public string Name { get; }
        public TemplateParameterPosition TemplateParameterPosition { get; }
        public IReadOnlyList<TypeClass> AllowedTypes { get; }

        public TypeParameterTemplate(string name, TemplateParameterPosition templateParameterPosition,
            IReadOnlyList<TypeClass> allowedTypes)
        {
            Name = name;
            TemplateParameterPosition = templateParameterPosition;
            AllowedTypes = allowedTypes ?? throw new ArgumentNullException(nameof(allowedTypes));
        }
    }
}
