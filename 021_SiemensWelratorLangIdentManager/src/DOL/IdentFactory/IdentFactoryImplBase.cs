/*
 * Holds the three dependencies that concrete ident factories share, and exposes the base factory's
 * ident managers, administration facade and external cross-reference location manager through
 * forwarding properties. The constructor rejects a null argument with ArgumentNullException before
 * storing anything, so all three stored references are non-null once construction succeeds. Two
 * ref id providers are kept apart, one for persistent idents and one for temporary idents. None of
 * the forwarding getters cache a value; each reads the base factory on every call, so the result
 * follows whatever that factory returns at that moment.
 */
using System;
using System.Collections.Generic;

using Compatibility = Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.PLInterface.ReferenceObjects.SemanticReference;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.Punned;
using Siemens.Welrator.Lang.CrossReference.Interfaces.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOL;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.ContextId;
using Siemens.Welrator.Lang.PLInterface.PLModel;
using Siemens.Welrator.Lang.PLInterface.ReferenceObjects;
using Siemens.Welrator.Lang.PLInterface.ReferenceObjects.Typed;
using Siemens.Welrator.Lang.PLInterface.ReferenceObjects.Untyped;
using Siemens.Welrator.Lang.PLInterface.AldeDor;
using Siemens.Welrator.Lang.PLInterface.Workflow;
using Siemens.Welrator.Lang.PLInterface.Workflow.Factory;
using Siemens.Welrator.Lang.Symbols.External;
using Siemens.Welrator.Lang.Toolbox.Common;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Base implementation of the different <see cref="IIdentFactory"/>.
    /// </summary>
    internal abstract class IdentFactoryImplBase
    {
        #region Construction

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="identFactory"><see cref="IBaseIdentFactoryPrivate"/>.</param>
        /// <param name="persRefIdProvider"><see cref="IRefIdProvider"/>.</param>
        /// <param name="tempRefIdProvider"><see cref="IRefIdProvider"/>.</param>
        internal IdentFactoryImplBase(IBaseIdentFactoryPrivate identFactory, IRefIdProvider persRefIdProvider, IRefIdProvider tempRefIdProvider)
        {
            // The checks run in parameter order, so when several arguments are null the exception
            // names the first of them, identFactory.
            if (identFactory == null)
            {
                throw new ArgumentNullException("identFactory");
            }

            if (persRefIdProvider == null)
            {
                throw new ArgumentNullException("persRefIdProvider");
            }

            if (tempRefIdProvider == null)
            {
                throw new ArgumentNullException("tempRefIdProvider");
            }

            // Assignment happens only after all three checks pass, and the properties are
            // get-only, so these references cannot change after construction.
            this.BaseFactory = identFactory;
            this.RefIdProviderPersIdents = persRefIdProvider;
            this.RefIdProviderTempIdents = tempRefIdProvider;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Dictionary for persistent idents.
        /// </summary>
        public IRefIdProvider RefIdProviderPersIdents { get; }

        /// <summary>
        /// Dictionary for temp idents.
        /// </summary>
        public IRefIdProvider RefIdProviderTempIdents { get; }

        /// <summary>
        /// Gets BaseIdentFactory.
        /// </summary>
        internal IBaseIdentFactoryPrivate BaseFactory { get; }

        /// <summary>
        /// <see cref="IIdentFactory.IdentDictionaryFacade"/>.
        /// </summary>
        public IIdentAdministrationFacade IdentDictionaryFacade
        {
            // The facade is read from the base factory on each access rather than copied here, so
            // a change there shows up at once.
            get
            {
                return this.BaseFactory.IdentDictionaryFacade;
            }
        }

        /// <summary>
        /// <see cref="IIdentFactory.MyCompileIdentManager"/>.
        /// </summary>
        public CompileIdentManager MyCompileIdentManager
        {
            get
            {
                // The as cast gives null instead of throwing when the base factory's manager is
                // another IBaseIdentManagerPrivate type, so callers of this property must handle a
                // null result.
                return this.BaseFactory.MyBaseIdentManager as CompileIdentManager;
            }
        }

        /// <summary>
        /// <see cref="IIdentFactory.MyBaseIdentManager"/>.
        /// </summary>
        public IBaseIdentManagerPrivate MyBaseIdentManager
        {
            // Reads the same manager object that MyCompileIdentManager casts, but returns it with
            // no type check, so it is not null merely because of its type.
            get
            {
                return this.BaseFactory.MyBaseIdentManager;
            }
        }

        /// <summary>
        /// <see cref="IIdentFactory.MyIdentManager"/>.
        /// </summary>
        public IIdentManagerPrivate MyIdentManager
        {
            // DebuggerStepThrough makes the debugger step over this one-line getter instead of
            // into it.
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.BaseFactory.MyIdentManager;
            }
        }

        /// <summary>
        /// External xref location manager
        /// </summary>
        public IIdentCompatibleXRefLocationManager ExternalXRefLocationManager
        {
            // Passed straight through from the base factory on each access, with no null check or
            // caching here.
            get
            {
                return this.BaseFactory.ExternalXRefLocationManager;
            }
        }
        #endregion
    }
}
