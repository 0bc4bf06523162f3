/*
 * Declares a factory with two methods: one returns a statement adapter and the other returns a
 * statement replacer built with a flag.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

[PublicUse()]
public interface IBrivobexNavigatorFactory
{
    IFailsafeBrivobexStatementAdapter CreateFailsafeBrivobexStatementAdapter();
    IFCodedBrivobexStatementReplacer CreateFCodedBrivobexStatementReplacementAdapter(bool alwaysGenerateSimpleAccessesWithoutUserTag);
};
