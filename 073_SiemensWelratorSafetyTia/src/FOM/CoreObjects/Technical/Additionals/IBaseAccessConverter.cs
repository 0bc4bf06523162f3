/*
 * Declares a converter that fills a caller-supplied target list from a sequence of non-null source
 * accesses, instead of returning a new collection.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// The in modifier makes TSource contravariant, so a converter declared for a base source type
    /// can be used where a derived source type is expected.
    /// </summary>
    internal interface IBaseAccessConverter<in TSource, TTarget>
    {
        void Convert([NotNull, ItemNotNull] IEnumerable<TSource> sourceAccesses, [NotNull] IList<TTarget> targetAccessStorages);
    }
}
