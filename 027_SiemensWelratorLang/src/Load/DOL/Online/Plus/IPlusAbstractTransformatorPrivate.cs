/*
 * Reads initializer values from an identification byte buffer, keyed first by type and then by
 * string name; the second overload also returns additional custom initializers.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    internal interface IPlusAbstractTransformatorPrivate
    {
        void GetIdentESFromBuffer(byte[] identES, out PEDictionary<Type, PEDictionary<string, object>> initializer);

        void GetIdentESFromBuffer(byte[] identES, out PEDictionary<Type, PEDictionary<string, object>> initializer,
                                  out IEnumerable<ICustomObjectInitializer> additionalCustomInitializers);
    }
}
