/*
 * Gives three routes to a code block's logic: GetOpenModeProvider, a separate access object from
 * CreateAccessForLogic, or DoWithCemLogic, which passes an ICemLogic to a callback and has an
 * overload returning the callback's T. Every route except the first takes a CemLogicBehaviour.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using System;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal
{
    public interface ICemLogicService
    {
        IOpenModeProvider GetOpenModeProvider(ICodeBlock cemCodeBlock);

        ICemLogicAccess CreateAccessForLogic(ICodeBlock cemCodeBlock, CemLogicBehaviour behaviour);

        void DoWithCemLogic(ICodeBlock cemCodeBlock, CemLogicBehaviour behaviour, Action<ICemLogic> doWithLogic);

        T DoWithCemLogic<T>(ICodeBlock cemCodeBlock, CemLogicBehaviour behaviour, Func<ICemLogic, T> doWithLogic);
    }
}
