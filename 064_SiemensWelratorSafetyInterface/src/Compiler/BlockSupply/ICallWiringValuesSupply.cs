/*
 * Init takes a plain tree and a coded tree, typed like the two properties; six methods each return
 * the ICallable cover sequence for one direction: input, output, in-out in and out, com receive,
 * com send.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

internal interface ICallWiringValuesSupply
{
    IPlainTree PlainTree { get; }
    ICodedTree CodedTree { get; }
    void Init(IPlainTree plainTree, ICodedTree codedTree);

    IEnumerable<ICallable> GetCallInfosInputCover();

    IEnumerable<ICallable> GetCallInfosOutputCover();

    IEnumerable<ICallable> GetCallInfosInOutInCover();

    IEnumerable<ICallable> GetCallInfosInOutOutCover();

    IEnumerable<ICallable> GetCallInfosComRcvCover();

    IEnumerable<ICallable> GetCallInfosComSendCover();
}
