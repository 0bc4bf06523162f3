using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    #region class IdentDebugValueRecalculationContainer

    /// <summary>
    /// Container that encapsulates all neccessary information used during one debug value recalculation process.
    /// </summary>
    internal class IdentDebugValueRecalculationContainer :
        IIdentDebugValueRecalculationContainer
    {
        #region fields

        /// <summary>
        /// Stores the <see cref="IDebugJob"/> related to the debug value recalculation.
        /// </summary>
        private IDebugJob m_DebugJob;

        /// <summary>
        /// Stores the ident debug value information.
        /// </summary>
        private PEDictionary<IIdent, IDebugValue> m_IdentDebugValueDictionary = new PEDictionary<IIdent, IDebugValue>();

        #endregion fields

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="debugJob">The <see cref="IDebugJob"/> related to the debug value recalculation.</param>
        protected IdentDebugValueRecalculationContainer( IDebugJob debugJob )
        {
            // Every container belongs to exactly one debug job, and that job is fixed at
            // construction.
            if ( debugJob == null )
            {
                throw new ArgumentNullException( "debugJob" );
            }

            m_DebugJob = debugJob;
        }
        #endregion constructor

        #region Factories

        /// <summary>
        /// This is the public way to create a container; the constructor is protected.
        /// </summary>
        public static IIdentDebugValueRecalculationContainer CreateIdentDebugValueRecalculationContainer( IDebugJob debugJob )
        {
            return new IdentDebugValueRecalculationContainer( debugJob );
        }

        [SuppressMessage( "Microsoft.Usage", "CA2202:DoNotDisposeObjectsMultipleTimes" )]
        internal static IIdentDebugValueRecalculationContainerInternal CreateIdentDebugValueRecalculationContainer(
            IDebugJob debugJob,
            IIdentCacheFacade identCacheFacade )
        {
            // A new plain container is created and wrapped, so the internal view always stores its
            // values in an IdentDebugValueRecalculationContainer.
            return CreateIdentDebugValueRecalculationContainer(
                CreateIdentDebugValueRecalculationContainer( debugJob ), identCacheFacade );
        }

        internal static IIdentDebugValueRecalculationContainerInternal CreateIdentDebugValueRecalculationContainer(
            IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer,
            IIdentCacheFacade identCacheFacade )
        {
            // A container that is already internal is returned as it is, so wrapping twice is
            // avoided and the register idents from its first identCacheFacade stay in use.
            if ( identDebugValueRecalculationContainer is IIdentDebugValueRecalculationContainerInternal )
            {
                return (IIdentDebugValueRecalculationContainerInternal)identDebugValueRecalculationContainer;
            }

            return new IdentDebugValueRecalculationContainerInternal(
                identDebugValueRecalculationContainer, identCacheFacade );
        }

        #endregion Factories

        #region properties

        /// <summary>
        /// Stores ident debug value information.
        /// </summary>
        protected PEDictionary<IIdent, IDebugValue> IdentDebugValueDictionary
        {
            get
            {
                return m_IdentDebugValueDictionary;
            }
        }

        /// <summary>
        /// Gets the count of ident debug values.
        /// </summary>
        public int Count
        {
            get { return m_IdentDebugValueDictionary.Count; }
        }

        /// <summary>
        /// Gets an <see cref="IDebugJob"/> related to the current <see cref="IIdentDebugValueRecalculationContainer"/>.
        /// </summary>
        public IDebugJob DebugJob
        {
            get { return m_DebugJob; }
        }

        #endregion properties

        #region public interface

        public IDebugValue GetDebugValue( IIdent ident )
        {
            IDebugValue debugValue;
            // A null ident or an unknown ident both yield null, so callers cannot tell a missing
            // entry from no ident.
            if (ident == null || !m_IdentDebugValueDictionary.TryGetValue( ident, out debugValue ))
            {
                debugValue = null;
            }

            return debugValue;
        }

        public void SetDebugValue( IIdent ident, IDebugValue debugValue )
        {
            // A null ident with a null value is ignored silently, but a null ident with a real
            // value throws.
            if (ident == null && debugValue == null)
            {
                return;
            }

            if (ident == null)
            {
                throw new ArgumentNullException( "ident" );
            }

            // ident found -> replace it
            if (m_IdentDebugValueDictionary.ContainsKey( ident ))
            {
                // The entry is removed before it is added, because Add would fail on an existing
                // key.
                m_IdentDebugValueDictionary.Remove( ident );
            }

            // Passing null only removes the entry, so the dictionary never holds null values.
            if (debugValue != null)
            {
                m_IdentDebugValueDictionary.Add( ident, debugValue );
            }
        }

        /// <summary>
        /// Clears the <see cref="IDebugValue"/> dictionary.
        /// </summary>
        public void Clear()
        {
            m_IdentDebugValueDictionary.Clear();
        }

        /// <summary>
        /// Gets the internally stored idents and their debug values.
        /// </summary>
        /// <param name="idents">The internally stored idents.</param>
        /// <param name="debugValues">The internally stored dbug values.</param>
        public void GetStoredIdentsAndDebugValues( out IIdent[] idents, out IDebugValue[] debugValues )
        {
            idents = null;
            debugValues = null;

            if (IdentDebugValueDictionary != null)
            {
                // Keys and values are copied in two steps; the arrays are assumed to line up index
                // by index, as SetStoredIdentsAndDebugValues expects.
                idents = IdentDebugValueDictionary.Keys.ToArray();
                debugValues = IdentDebugValueDictionary.Values.ToArray();
            }
        }

        #endregion public interface
    }
    #endregion class IdentDebugValueRecalculationContainer
}
