using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implementation of the library dependency helper
    /// </summary>
    [PublicUse]
    public class LibraryDependencyHelper : ILibraryDependencyHelper
    {
        /// <summary>   Visible part separator. </summary>
        private const char s_VisiblePartSeparator = '\"';

        /// <summary>   Index for the role. </summary>
        private const byte s_RoleIndex = 1;

        /// <summary>   Index for the crypic name. </summary>
        private const byte s_CrypticNameIndex = 0;

        /// <summary>   Name of the customer type part. </summary>
        private const string s_CustomerTypePartName = "CustomerTypePartName";

        /// <summary>   The roles a dependency can have; None names a dependency on the main visible part. </summary>
        public enum DependencyRoleDefinition
        {
            None,
        }

        #region ILibraryDependencyHelper

        /// <summary>
        /// Extracts the role from the additionlDependencyInfo string.
        /// </summary>
        /// <param name="additionalDependencyInfo">string containing the role of the dependent block.</param>
        /// <param name="role">Dependent block's role.</param>
        /// <returns>True upon success, false upon failure.</returns>
        bool ILibraryDependencyHelper.TryGetRole( string additionalDependencyInfo, out string role )
        {
            return LibraryDependencyHelper.TryGetRole( additionalDependencyInfo, out role );
        }

        /// <summary>
        /// Extracts the role from the additionlDependencyInfo string.
        /// </summary>
        /// <param name="additionalDependencyInfo">string containing the role of the dependent block.</param>
        /// <param name="role">Dependent block's role.</param>
        /// <returns>True upon success, false upon failure.</returns>
        public static bool TryGetRole( string additionalDependencyInfo, out string role )
        {
            role = string.Empty;
            // This throws NullReferenceException when the info string is null. The expected format
            // is "crypticName\"role", with the double quote as the separator.
            if( additionalDependencyInfo.Contains( s_VisiblePartSeparator.ToString() ) )
            {
                string[] roleSplit = additionalDependencyInfo.Split( s_VisiblePartSeparator );
                // Only the text between the first and second separator is taken; anything after a
                // second quote is dropped.
                role = roleSplit[LibraryDependencyHelper.s_RoleIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extracts the crypic name from the additionlDependencyInfo string.
        /// </summary>
        /// <param name="additionalDependencyInfo">string containing the crypic name of the dependent block.</param>
        /// <param name="crypticName">Dependent block's crypic name.</param>
        /// <returns>True upon success, false upon failure.</returns>
        bool ILibraryDependencyHelper.TryGetCrypticName( string additionalDependencyInfo, out string crypticName )
        {
            return LibraryDependencyHelper.TryGetCrypticName( additionalDependencyInfo, out crypticName );
        }

        /// <summary>
        /// Extracts the crypic name from the additionlDependencyInfo string.
        /// </summary>
        /// <param name="additionalDependencyInfo">string containing the crypic name of the dependent block.</param>
        /// <param name="crypticName">Dependent block's crypic name.</param>
        /// <returns>True upon success, false upon failure.</returns>
        public static bool TryGetCrypticName( string additionalDependencyInfo, out string crypticName )
        {
            crypticName = string.Empty;
            if( additionalDependencyInfo.Contains( s_VisiblePartSeparator.ToString() ) )
            {
                string[] subString = additionalDependencyInfo.Split( s_VisiblePartSeparator );
                // The cryptic name is the text before the first separator, so a leading quote
                // yields an empty name that still reports success.
                crypticName = subString[LibraryDependencyHelper.s_CrypticNameIndex];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns all dependents of the given object which don't introduce a state dependency.
        /// </summary>
        /// <param name="coreObject">Core object to look at.</param>
        /// <returns>Enumerable of all dependent core objects.</returns>
        public static IEnumerable<ICoreObject> GetDependenciesIndependentOfState( ICoreObject coreObject )
        {
            IVersionObject vObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject( coreObject );
            // The cast throws InvalidCastException if the version object does not implement
            // IByCopyIecplVersionLogicObject; the same applies to the methods below.
            return ((IByCopyIecplVersionLogicObject)vObject).GetDependenciesIndependentOfState();
        }

        /// <summary>
        /// Returns all dependents of the current object which are relevant for upgrading
        /// the distributed project file.
        /// </summary>
        /// <param name="coreObject">Core of FC, FB, Instance DB or a Companion Instance Db for which dependents are needed.</param>
        /// <returns>Returns list of core objects <see cref="ICoreObject"/>.</returns>
        public static IEnumerable<ICoreObject> GetDependentsForUpgrade( ICoreObject coreObject )
        {
            IVersionObject vObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject( coreObject );
            return ((IByCopyIecplVersionLogicObject)vObject).GetDependentsForUpgrade();
        }

        /// <summary>
        /// True means that the block/type uses blocks/types which need to be updated when exchanging an
        /// older version library of the block/type.
        /// </summary>
        /// <param name="coreObject">Core object to be updated.</param>
        /// <returns>Returns if core object has dependent block which need to be updated.</returns>
        public static bool HasDependenciesForUpgrade( ICoreObject coreObject )
        {
            IVersionObject vObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject( coreObject );
            return ((IByCopyIecplVersionLogicObject)vObject).HasDependenciesForUpgrade();
        }

        /// <summary>
        /// Adds dependency version object to another dependency version object.
        /// </summary>
        /// <param name="coreObject">Container for version object.</param>
        /// <param name="dependencyObject">Container for dependency version object.</param>
        public static void AddDependency( ICoreObject coreObject, ICoreObject dependencyObject )
        {
            IVersionObject vObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject( coreObject );
            IVersionObject dependenyObject = LibraryDependencyHelper.GetVersionObjectFromCoreObject( dependencyObject );
            ((IByCopyIecplVersionLogicObject)vObject).AddDependency( dependenyObject );
        }

        /// <summary>
        /// Retrives version object from core object.
        /// </summary>
        /// <param name="coreObject">Container for version object.</param>
        /// <returns>Returns version object.</returns>
        internal static IVersionObject GetVersionObjectFromCoreObject( ICoreObject coreObject )
        {
            if( coreObject == null )
            {
                throw new ArgumentNullException( "coreObject" );
            }
            // A core object without a version-object service is rejected with ArgumentException,
            // not returned as null.
            IVersionObject vObject = ServiceProviderHelper.AccessService<IVersionObject>( coreObject );
            if( vObject == null )
            {
                throw new ArgumentException( "Passed object is not version object" );
            }
            return vObject;
        }

        /// <summary>
        /// Gets the name from Additional Part name.
        /// </summary>
        /// <param name="partName">Additional part Name.</param>
        /// <returns>Returns the name.</returns>
        public static string GetNameFromAdditionalPartName( string partName )
        {
            // Without a separator the whole partName is returned; a null partName throws.
            string[] partStringArray = partName.Split( s_VisiblePartSeparator );
            string name = partStringArray[s_CrypticNameIndex];
            return name;
        }

        /// <summary>
        /// Gets the name from Additional Part name.
        /// </summary>
        /// <param name="partName">Additional part Name.</param>
        /// <returns>Returns the name.</returns>
        string ILibraryDependencyHelper.GetNameFromAdditionalPartName( string partName )
        {
            return LibraryDependencyHelper.GetNameFromAdditionalPartName( partName );
        }

        /// <summary>
        /// Adds the relevant information of dependency identifier.
        /// </summary>
        /// <param name="role">Role of the visible part.</param>
        /// <param name="identName">Name of the ident part of the dependency.</param>
        /// <param name="visiblePart">Visible part of the dependent object.</param>
        /// <param name="dependencyGuid">GUID of the dependency object.</param>
        /// <param name="additionalDependencyInfo">Additional dependency information.</param>
        /// <param name="versionObject">Version object to which dependency identifier is to be added</param>
        public static void AddDependencyIdentifiers( string role, string identName, ICoreObject visiblePart,
                                              Guid dependencyGuid, string additionalDependencyInfo, IVersionObject versionObject )
        {
            string visiblePartName;
            // if role of the visible part is an interface object
            if( role == (( int )StandardRoles.InterfaceObj).ToString() )
            {
                visiblePartName = identName;
            }
            // if role is not an interface object, update value of the key with visible part name
            else
            {
                // Non-interface parts take their key from the stored CustomerTypePartName
                // attribute, stripped of any role suffix.
                string tempVisiblePartName = LibraryDependencyHelper.GetCustomerTypePartName( visiblePart );
                visiblePartName = LibraryDependencyHelper.GetNameFromAdditionalPartName( tempVisiblePartName );
            }
            DependencyIdentifierValue dependencyValue = new DependencyIdentifierValue( dependencyGuid, additionalDependencyInfo );
            // Dictionary-style Add is used, so adding a second dependency under the same visible
            // part name may fail on a duplicate key.
            versionObject.DependencyIdentifiers.Add( visiblePartName, dependencyValue );
        }

        /// <summary>
        /// Adds the relevant information of dependency identifier.
        /// </summary>
        /// <param name="role">Role of the visible part.</param>
        /// <param name="identName">Name of the ident part of the dependency.</param>
        /// <param name="visiblePart">Visible part of the dependent object.</param>
        /// <param name="dependencyGuid">GUID of the dependency object.</param>
        /// <param name="additionalDependencyInfo">Additional dependency information.</param>
        /// <param name="versionObject">Version object to which dependency identifier is to be added</param>
        void ILibraryDependencyHelper.AddDependencyIdentifiers( string role, string identName, ICoreObject visiblePart,
                                               Guid dependencyGuid, string additionalDependencyInfo, IVersionObject versionObject )
        {
            LibraryDependencyHelper.AddDependencyIdentifiers( role, identName, visiblePart, dependencyGuid, additionalDependencyInfo, versionObject );
        }

        /// <summary>
        /// Gets the customer type part name attribute from block or type.
        /// </summary>
        /// <param name="visiblePart">Core type object</param>
        /// <returns>Customer type part name associated with the visible part.</returns>
        public static string GetCustomerTypePartName( ICoreObject visiblePart )
        {
            IGenericAttributeSet set = ( IGenericAttributeSet )visiblePart.GetAttributeSet( typeof( IExpandoInformationData ) );
            string customerTypePartName = ( string )set.GetAttribute( LibraryDependencyHelper.s_CustomerTypePartName );
            return customerTypePartName;
        }

        /// <summary>
        /// Sets role of all the visible parts other than main part with in tne attributes.
        /// </summary>
        /// <param name="visibleParts">Collection of visible parts to be processed.</param>
        /// <param name="mainPart">main part of the library generator.</param>
        public static void FillRoleInVisibleParts( ICoreObjectCollection visibleParts,
                                      ICoreObject mainPart )                                     
        {
            // if there is no visible parts other than main part than don't process this method.
            if( visibleParts.Count> 0 )
            {
                // The role is declared outside the loop and is set again for each untagged part,
                // so the main part keeps the interface object role.
                string role = (( int )StandardRoles.InterfaceObj).ToString();
                string mainPartName = mainPart.GetName();
                // iterate and process each visible part
                foreach( ICoreObject visiblePart in visibleParts )
                {
                    // The customer type part of the LIB must also have the name of the library. This is not always guaranteed
                    // (for Inst DBs for Std Fbs it is not the case)
                    string dummy;
                    // Parts whose name already contains a separator are treated as already tagged
                    // and are left unchanged, so repeated calls do not append a role twice.
                    if( !TryGetRole( visiblePart.GetName(), out dummy ) )
                    {
                        // A main part is a visible part of a library block which defines the name of a library entry
                        // If the name of this visible part is not the same as the name of the library entry we have a customer
                        // specific type part
                        if( !visiblePart.GetName().Equals( mainPartName ) )
                        {
                            role = (( int )StandardRoles.CustomerTypePartDefinition).ToString();
                        }
                        else
                        {
                            role = (( int )StandardRoles.InterfaceObj).ToString();
                        }

                        IGenericAttributeSet attributeSet =
                            ( IGenericAttributeSet )visiblePart.GetAttributeSet( typeof( ICoreAttributes ) );

                        // The name is rewritten as "name\"role", the format that TryGetRole and
                        // TryGetCrypticName parse.
                        string visiblePartNameWithRole = visiblePart.GetName() + s_VisiblePartSeparator + role;
                        attributeSet.SetAttribute( "Name", visiblePartNameWithRole );
                    }
                }
            }
        }

        #endregion
    }
}
