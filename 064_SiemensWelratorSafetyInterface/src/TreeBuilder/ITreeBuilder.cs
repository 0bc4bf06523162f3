/*
 * Builds an IPlainTree for one runtime group or an ITreeEnumeration for several, and Decorate
 * wraps given trees into an enumeration. The enumeration is disposable and offers TryGetContent
 * for a code block, as IPlainTree does for a single tree.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Exceptions.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.TreeBuilder
{
    internal interface ITreeBuilder
    {
        IPlainTree GetPlainTree(IFRuntimegroup runtimegroup);
        ITreeEnumeration GetPlainTrees(IEnumerable<IFRuntimegroup> runtimegroups);
        ITreeEnumeration Decorate(IEnumerable<IPlainTree> trees);
    }

    internal interface ITreeEnumeration : IEnumerable<IPlainTree>, IDisposable
    {
        bool TryGetContent(IFCodeBlock codeBlock, out IPlainSourceBlockContent plsbContent);
    }
}
