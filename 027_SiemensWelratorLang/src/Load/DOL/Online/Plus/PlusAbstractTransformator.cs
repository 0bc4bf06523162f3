/*
 * Decodes an identification buffer into per-type initializer dictionaries for derived
 * transformators. Both explicit IPlusAbstractTransformatorPrivate overloads feed into one private
 * helper, which discards the type-info and browsable-type outputs.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    public abstract class PlusAbstractTransformator : IPlusAbstractTransformatorPrivate
    {
        private void GetIdentESFromBuffer(byte[] identES, out PEDictionary<System.Type, PEDictionary<string, object>> initializer, out string typeInfo, out string browsableType, out IEnumerable<ICustomObjectInitializer> additionalCustomInitializers)
        {
            // A new dictionary is created on every call and filled in place by
            // OmsPlusBlockUtilities, so each call returns its own result.
            initializer = new PEDictionary<System.Type, PEDictionary<string, object>>();
            OmsPlusBlockUtilities.GetIdentESFromBuffer(identES, initializer, out typeInfo, out browsableType, out additionalCustomInitializers);
        }
        void IPlusAbstractTransformatorPrivate.GetIdentESFromBuffer(byte[] identES, out PEDictionary<System.Type, PEDictionary<string, object>> initializer, out IEnumerable<ICustomObjectInitializer> additionalCustomInitializers)
        {
            GetIdentESFromBuffer(identES, out initializer, out string _, out string _, out additionalCustomInitializers);
        }
        void IPlusAbstractTransformatorPrivate.GetIdentESFromBuffer(byte[] identES, out PEDictionary<System.Type, PEDictionary<string, object>> initializer)
        {
            // This overload also discards the additional custom initializers, for callers that
            // need only the dictionary.
            GetIdentESFromBuffer(identES, out initializer, out string _, out string _, out IEnumerable<ICustomObjectInitializer> _);
        }
    }
}
