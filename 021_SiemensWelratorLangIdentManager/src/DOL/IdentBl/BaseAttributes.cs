using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Attribute set shared when creating access idents; it is a struct, so assigning it copies the
    /// fields, but the AccessObjects array is still shared.
    /// </summary>
    internal struct BaseAttributes
    {
        public IImType SwType;
        public string Name;
        public bool FailSafe;
        public uint BitSize;
        public uint AbsOffset;
        public Accessibility Accessibility;
        public IAccessObject[] AccessObjects;
        public ParentSpecificStatement ParentSpecificStatement;
        public ICoreObject CoreObject;
        /// <summary>The symbol (tag) object the access refers to; the interface factory sets none.</summary>
        public ICoreObject SymbolRef;
        public IdentStates IdentState;
        public HasIndex HasIndex;
        public bool IsByteBool;
    }

    internal interface IIdentDisplayStringProviderFactoryPrivate : IIdentDisplayStringProviderFactory
    {
        IIdentDisplayStringProviderPrivate CreateIdentDisplayStringProvider(IMnemonicConstantsProvider mnemonicConstantsProvider, IdentDisplayStringStrategies strategy);
    }

    internal interface IRestrictedSymbolsScopeModify
    {
        /// <summary>
        /// Local check mode stays off until the returned object is disposed, so use it in a using
        /// block.
        /// </summary>
        IDisposable DisableLocalCheckMode();
    }
}
