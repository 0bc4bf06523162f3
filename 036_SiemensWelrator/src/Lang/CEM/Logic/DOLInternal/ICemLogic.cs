/*
 * Gathers what a caller uses for one block's logic: snapshot, readable and writable flags, the
 * open mode provider, a ModelChanged event and the model root. It also exposes the services for
 * finding elements, transactions, syntax checks, serialization, operands, clipboard data and
 * operand info. ICemLogicService passes one to the DoWithCemLogic callbacks.
 */
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.SyntaxCheck;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public interface ICemLogic
    {
        bool IsSnapshot { get; }

        bool IsReadable { get; }

        bool IsWritable { get; }

        IOpenModeProvider OpenModeProvider { get; }

        /// <summary>
        /// Each raise delivers a list of changes. A subscribed handler is held by this event until
        /// it is removed with -=.
        /// </summary>
        event CemModelChangedHandler ModelChanged;

        IModelRoot ModelRoot { get; }

        IModelElementFinder ModelElementFinder { get; }

        ICemModelTransactionManager TransactionManager { get; }

        ICemSyntaxCheck SyntaxCheck { get; }

        IModelElementSerializer ModelElementSerializer { get; }

        IOperandCollector OperandCollector { get; }

        IClipboardDataService ClipboardDataService { get; }

        IOperandInfoService OperandInfoService { get; }
    }
}
