using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugUnitSupplier;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    // Repeats the interface built from IIdentDebugValueRecalculationContainerInternal.cs beside this
    // file, which also declares GetStoredIdents (implemented below).
#if RECALCULATION_INTERFACE_OF_THIS_FILE
    #region interface IIdentDebugValueRecalculationContainerInternal

    /// <summary>
    /// Interface for encapsulation of all neccessary information used during one debug value recalculation process.
    /// </summary>
    internal interface IIdentDebugValueRecalculationContainerInternal : IIdentDebugValueRecalculationContainer
    {
        #region methods

        /// <summary>
        /// Sets the internally stored idents and their debug values.
        /// </summary>
        /// <param name="idents">The internally stored idents.</param>
        /// <param name="debugValues">The internally stored dbug values.</param>
        void SetStoredIdentsAndDebugValues( IIdent[] idents, IDebugValue[] debugValues );

        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the RLO register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the RLO register.</returns>
        IIdent GetRLORegisterIdent();

        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the ACCU 1 register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the ACCU 1 register.</returns>
        IIdent GetACCU1RegisterIdent();

        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the ACCU 2 register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the ACCU 2 register.</returns>
        IIdent GetACCU2RegisterIdent();

        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the RLO register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the RLO register.</param>
        void SetDebugValueForRLORegister( IDebugValue debugValue );

        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the ACCU 1 register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the ACCU 1 register.</param>
        void SetDebugValueForACCU1Register( IDebugValue debugValue );

        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the ACCU 2 register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the ACCU 2 register.</param>
        void SetDebugValueForACCU2Register( IDebugValue debugValue );

        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the RLO register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the RLO register.</returns>
        IDebugValue GetDebugValueForRLORegister();

        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the ACCU 1 register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the ACCU 1 register.</returns>
        IDebugValue GetDebugValueForACCU1Register();

        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the ACCU 2 register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the ACCU 2 register.</returns>
        IDebugValue GetDebugValueForACCU2Register();

        /// <summary>
        /// Clears the debug values of the Idents used for RLO, ACCU1, ACCU2.
        /// </summary>
        [SuppressMessage( "Sonar", "S3236:Caller information arguments should not be provided explicitly", Justification = "Set explicitly for new debug values." )]
        void ClearRloAccu1Accu2();

        #endregion methods
    }

    #endregion interface IIdentDebugValueRecalculationContainerInternal
#endif

    #region class IdentDebugValueRecalculationContainerInternal
    /// <summary>
    /// Container that encapsulates all neccessary information used during one debug value recalculation process.
    /// </summary>
    internal sealed class IdentDebugValueRecalculationContainerInternal :
        IIdentDebugValueRecalculationContainerInternal
    {
        #region fields

        /// <summary>
        /// The encapsulated <see cref="IIdentDebugValueRecalculationContainer"/> that stores the ident debug values.
        /// </summary>
        private IIdentDebugValueRecalculationContainer m_IdentDebugValueRecalculationContainer;

        /// <summary>
        /// The encapsulated <see cref="IIdentCacheFacade"/>.
        /// </summary>
        private IIdentCacheFacade m_IdentCacheFacade;

        /// <summary>
        /// The corresponding <see cref="IIdent"/> for the RLO register.
        /// </summary>
        private IIdent m_RLORegisterIdent;

        /// <summary>
        /// The corresponding <see cref="IIdent"/> for the ACCU 1 register.
        /// </summary>
        private IIdent m_ACCU1RegisterIdent;

        /// <summary>
        /// The corresponding <see cref="IIdent"/> for the ACCU 2 register.
        /// </summary>
        private IIdent m_ACCU2RegisterIdent;

        #endregion fields

        #region constructor

        /// <summary>
        /// This wrapper keeps no values of its own; all storage goes to the wrapped container, and
        /// it only adds fixed register idents.
        /// </summary>
        [SuppressMessage( "Microsoft.Usage", "CA2202:DoNotDisposeObjectsMultipleTimes" )]
        internal IdentDebugValueRecalculationContainerInternal(
            IIdentDebugValueRecalculationContainer identDebugValueRecalculationContainer,
            IIdentCacheFacade identCacheFacade )
        {
            if ( identDebugValueRecalculationContainer == null )
            {
                throw new ArgumentNullException( "identDebugValueRecalculationContainer" );
            }

            if ( identCacheFacade == null )
            {
                throw new ArgumentNullException( "identCacheFacade" );
            }

            m_IdentDebugValueRecalculationContainer = identDebugValueRecalculationContainer;
            m_IdentCacheFacade = identCacheFacade;

            // The register idents are created once here, so every get and set for a register uses
            // the same ident instance as its dictionary key.
            Init();
        }
        #endregion constructor

        #region properties

        #region IdentDebugValueRecalculationContainer

        private IIdentDebugValueRecalculationContainer IdentDebugValueRecalculationContainer
        {
            get
            {
                return m_IdentDebugValueRecalculationContainer;
            }
        }
        #endregion IdentDebugValueRecalculationContainer

        #region IdentCacheFacade

        private IIdentCacheFacade IdentCacheFacade
        {
            get
            {
                return m_IdentCacheFacade;
            }
        }
        #endregion IdentCacheFacade
        #endregion properties

        #region IIdentDebugValueRecalculationContainer Member

        #region properties

        /// <summary>
        /// Gets the count of ident debug values.
        /// </summary>
        public int Count
        {
            get { return IdentDebugValueRecalculationContainer.Count; }
        }

        /// <summary>
        /// Gets an <see cref="IDebugJob"/> related to the current <see cref="IIdentDebugValueRecalculationContainer"/>.
        /// </summary>
        public IDebugJob DebugJob
        {
            get { return IdentDebugValueRecalculationContainer.DebugJob; }
        }
        #endregion properties

        #region methods

        #region Init

        /// <summary>
        /// Initializes the given object.
        /// </summary>
        [SuppressMessage( "Microsoft.Usage", "CA2202:DoNotDisposeObjectsMultipleTimes" )]
        private void Init()
        {
            m_RLORegisterIdent = IdentCacheFacade.CreateNativeRegister( RegisterMask.RLO, TypeClass.Bool );
            // ACCU 1 and ACCU 2 use separate idents created through CreateACCU with indices 1 and
            // 2.
            m_ACCU1RegisterIdent = IdentCacheFacade.CreateACCU( 1 );
            m_ACCU2RegisterIdent = IdentCacheFacade.CreateACCU( 2 );
        }
        #endregion Init

        #region SetStoredIdentsAndDebugValues
        /// <summary>
        /// Sets the internally stored idents and their debug values.
        /// </summary>
        /// <param name="idents">The internally stored idents.</param>
        /// <param name="debugValues">The internally stored dbug values.</param>
        public void SetStoredIdentsAndDebugValues( IIdent[] idents, IDebugValue[] debugValues )
        {
            // Two null arrays mean nothing to restore; a single null array counts as empty and
            // then fails the length check unless the other is empty too.
            if (idents == null && debugValues == null)
            {
                return;
            }

            if (idents == null)
            {
                idents = new IIdent[0];
            }

            if (debugValues == null)
            {
                debugValues = new IDebugValue[0];
            }

            // Pairs are matched by index, so arrays of different lengths cannot be matched up.
            if (idents.Length != debugValues.Length)
            {
                throw new ArgumentException("The count of elements in the idents and debugValues arrays don't match.");
            }

            for (int i = 0; i < idents.Length; i++)
            {
                // Values are merged through SetDebugValue, so existing entries are replaced,
                // entries paired with null are removed, and idents not in the arrays stay.
                SetDebugValue( idents[i], debugValues[i] );
            }
        }
        #endregion SetStoredIdentsAndDebugValues

        #region GetRLORegisterIdent
        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the RLO register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the RLO register.</returns>
        public IIdent GetRLORegisterIdent()
        {
            return m_RLORegisterIdent;
        }
        #endregion GetRLORegisterIdent
        #region GetACCU1RegisterIdent
        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the ACCU 1 register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the ACCU 1 register.</returns>
        public IIdent GetACCU1RegisterIdent()
        {
            return m_ACCU1RegisterIdent;
        }
        #endregion GetACCU1RegisterIdent
        #region GetACCU2RegisterIdent
        /// <summary>
        /// Gets the <see cref="IIdent"/> same as used for the ACCU 2 register.
        /// </summary>
        /// <returns>The <see cref="IIdent"/> same as used for the ACCU 2 register.</returns>
        public IIdent GetACCU2RegisterIdent()
        {
            return m_ACCU2RegisterIdent;
        }
        #endregion GetACCU2RegisterIdent
        #region SetDebugValueForRLORegister
        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the RLO register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the RLO register.</param>
        public void SetDebugValueForRLORegister( IDebugValue debugValue )
        {
            SetDebugValue( GetRLORegisterIdent(), debugValue );
        }
        #endregion SetDebugValueForRLORegister
        #region SetDebugValueForACCU1Register
        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the ACCU 1 register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the ACCU 1 register.</param>
        public void SetDebugValueForACCU1Register( IDebugValue debugValue )
        {
            SetDebugValue( GetACCU1RegisterIdent(), debugValue );
        }
        #endregion SetDebugValueForACCU1Register
        #region SetDebugValueForACCU2Register
        /// <summary>
        /// Sets the passed <see cref="IDebugValue"/> for the ACCU 2 register.
        /// </summary>
        /// <param name="debugValue">The <see cref="IDebugValue"/> for the ACCU 2 register.</param>
        public void SetDebugValueForACCU2Register( IDebugValue debugValue )
        {
            SetDebugValue( GetACCU2RegisterIdent(), debugValue );
        }
        #endregion SetDebugValueForACCU2Register
        #region GetDebugValueForRLORegister
        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the RLO register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the RLO register.</returns>
        public IDebugValue GetDebugValueForRLORegister()
        {
            return GetDebugValue( GetRLORegisterIdent() );
        }
        #endregion GetDebugValueForRLORegister
        #region GetDebugValueForACCU1Register
        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the ACCU 1 register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the ACCU 1 register.</returns>
        public IDebugValue GetDebugValueForACCU1Register()
        {
            return GetDebugValue( GetACCU1RegisterIdent() );
        }
        #endregion GetDebugValueForACCU1Register
        #region GetDebugValueForACCU2Register
        /// <summary>
        /// Gets the <see cref="IDebugValue"/> for the ACCU 2 register.
        /// </summary>
        /// <returns>The <see cref="IDebugValue"/> for the ACCU 2 register.</returns>
        public IDebugValue GetDebugValueForACCU2Register()
        {
            return GetDebugValue( GetACCU2RegisterIdent() );
        }
        #endregion GetDebugValueForACCU2Register
        #region ClearRloAccu1Accu2
        /// <summary>
        /// Clears the debug values of the Idents used for RLO, ACCU1, ACCU2.
        /// </summary>
        [SuppressMessage( "Sonar", "S3236:Caller information arguments should not be provided explicitly", Justification = "Set explicitly for new debug values." )]
        public void ClearRloAccu1Accu2()
        {
            // Setting null removes each register entry; other idents are left as they are, unlike
            // Clear.
            IIdent[] accu = new IIdent[] { GetRLORegisterIdent(),
                                           GetACCU1RegisterIdent(),
                                           GetACCU2RegisterIdent() };

            foreach (IIdent ident in accu)
            {
                SetDebugValue( ident, null );
            }
        }
        #endregion ClearRloAccu1Accu2

        #region GetDebugValue
        public IDebugValue GetDebugValue( IIdent ident )
        {
            return IdentDebugValueRecalculationContainer.GetDebugValue( ident );
        }
        #endregion GetDebugValue

        #region SetDebugValue
        public void SetDebugValue( IIdent ident, IDebugValue debugValue )
        {
            IdentDebugValueRecalculationContainer.SetDebugValue( ident, debugValue );
        }
        #endregion SetDebugValue

        #region Clear
        /// <summary>
        /// Clears the <see cref="IDebugValue"/> dictionary.
        /// </summary>
        public void Clear()
        {
            IdentDebugValueRecalculationContainer.Clear();
        }
        #endregion Clear

        #region GetStoredIdents

        /// <summary>
        /// Gets the stored Idents in an array.
        /// </summary>
        /// <returns>The stored Idents.</returns>
        [SuppressMessage( "Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Method only works as expected with method syntax." )]
        [SuppressMessage( "UsabilityRules", "UsabilityContiguousPairsRule", Justification = "Methods share same intention but do not need to contain the same comment line order.")]
        public IIdent[] GetStoredIdents()
        {
            IIdent[] result;
            IDebugValue[] debugValues;
            // The values are fetched only to meet the out signature and are then discarded.
            IdentDebugValueRecalculationContainer.GetStoredIdentsAndDebugValues( out result, out debugValues );
            return result;
        }
        #endregion GetStoredIdents

        #region GetStoredIdentsAndDebugValues
        /// <summary>
        /// Gets the internally stored idents and their debug values.
        /// </summary>
        /// <param name="idents">The internally stored idents.</param>
        /// <param name="debugValues">The internally stored dbug values.</param>
        public void GetStoredIdentsAndDebugValues( out IIdent[] idents, out IDebugValue[] debugValues )
        {
            IdentDebugValueRecalculationContainer.GetStoredIdentsAndDebugValues( out idents, out debugValues );            
        }
        #endregion GetStoredIdentsAndDebugValues

        #endregion methods

        #endregion IIdentDebugValueRecalculationContainer Member
    }
    #endregion class IdentDebugValueRecalculationContainerInternal
}
