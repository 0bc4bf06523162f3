using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// This class contains all relevant information to be able to uniquely identify an debug information collection object in
    /// a debug information container.
    /// </summary>
    [SuppressMessage( "Style", "IDE0090:Use 'new(...)'", Justification = "To stay downport compatible." )]
    internal class DIInfoPair
    {
        #region attributes
        /// <summary>
		/// Stores the unqiue element ID.
        /// </summary>
        private object m_ElementID;
        
        /// <summary>
        /// Stores the type.
        /// </summary>
        private object m_Type;
        #endregion attributes

        #region constructors
		/// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="di">The IDi collection interface with all information to be able to create a DIInfoPair object.</param>
        internal DIInfoPair(IDebugInformationCollectionKeyProvider di)
        {
            if (di == null)
            {
                // The key provider is required, because its UId and Type make up the key.
                throw new ArgumentNullException("di");
            }

            Init(di.UId, di.Type);
        }

        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="UId">The unique element ID.</param>
        /// <param name="type">The debug information instance type.</param>
        internal DIInfoPair( object UId, object type )
        {
            Init( UId, type );
		}
        #endregion constructors

        #region methods

        #region Equals
        /// <summary>
        /// Tests to object for equality relationship
        /// </summary>
        /// <param name="obj">The object to be tested.</param>
        /// <returns>true if obj is equal to the object being tested, otherwise false.</returns>
        public override bool Equals( object obj )
        {
            DIInfoPair pair = obj as DIInfoPair;
            if ( pair == null )
            {
                return false;
            }
            // Both parts have to match; a null element ID or type in this instance throws
            // NullReferenceException.
            return ( m_ElementID.Equals( pair.m_ElementID ) && m_Type.Equals( pair.m_Type ) );
        }
        #endregion Equals

        #region GetHashCode
        /// <summary>
        /// Calculates the hash code for the given object.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            // OR-ing the hashes keeps equal pairs equal but collides often, because bits only add
            // up; for example hashes 1 and 2 both give the same value as 3 combined with 0.
            return ( m_ElementID.GetHashCode() | m_Type.GetHashCode() );
        }
        #endregion GetHashCode

        #region ToString
        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>The string representation.</returns>
        public override string ToString()
        {
            // The null-conditional calls let a pair holding null parts still be printed for
            // diagnostics.
            return "DIInfoPair: ElementID = " + m_ElementID?.ToString() + ", Type = " + m_Type?.ToString();
        }
        #endregion ToString

        #region Init
        /// <summary>
        /// Initializes the given object with the given parameters.
        /// </summary>
        /// <param name="elementID">Unique element ID.</param>
        /// <param name="type">The debug information instance type.</param>
        private void Init(object elementID, object type)
        {
            m_ElementID = elementID;            
            m_Type = type;
        }
        #endregion Init
        #endregion methods
    }
}
