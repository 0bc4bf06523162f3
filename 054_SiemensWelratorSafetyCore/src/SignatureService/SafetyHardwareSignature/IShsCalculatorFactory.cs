/*
 * Declares creation of a calculator over a coded tree and of an IShsModule from a receive instance
 * member, a send instance member, a coded tree and ShsEntry items. A sequence from
 * IShsCalculationsDataSource has the type CreateShsModule takes.
 */
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal interface IShsCalculatorFactory
    {
        ISignatureCalculator CreateShsCalculator(ICodedTree codedTree);
        IShsModule CreateShsModule(ICompileInterfaceMember receiveInstance, ICompileInterfaceMember sendInstance, ICodedTree codedTree, IEnumerable<ShsEntry> shsEntries);
    }
}
