/*
 * A lightweight browsable that stands for the program-unit provider of a parent object. It answers
 * two relations: Parent returns the parent, and PlcUnitSystemGroup returns the stored folder while
 * the parent is not deleted. Several type-info members and properties throw NotSupportedException.
 * Its common object ID writes only a fixed marker string, names PlcUnitProviderLoader as the
 * resolver DLC and returns the parent. The working context is borrowed from the parent's service
 * provider.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.CommonObjectIdService;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;

namespace Siemens.Welrator.Lang.Openness.DOL.ProgUnit.Services
{
    internal class PlcUnitProvider : IBrowsable, IBrowsableTypeInfo, ICommonObjectIdSupport, IServiceProvider, IWorkingContextProvider
    {
        /// <summary>
        /// Deletion state and working context are both read from this parent. It is not
        /// null-checked, so those members fail if it is null.
        /// </summary>
        private readonly IBrowsable m_Parent;
        /// <summary>
        /// The program-units folder that is returned for the PlcUnitSystemGroup relation.
        /// </summary>
        private readonly IBrowsable m_FolderBrowsable;

        internal PlcUnitProvider(IBrowsable parent, IBrowsable folderBrowsable) 
        {
           m_Parent = parent;
           m_FolderBrowsable = folderBrowsable;
        }

        bool IBrowsable.IsLink 
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// The provider serves as its own type info.
        /// </summary>
        IBrowsableTypeInfo IBrowsable.GetBrowsableType()
        {
            return this;
        }

        bool IBrowsable.SupportsMultiRelationQuery 
        {
            get { throw new NotSupportedException(); }
        }

        IBrowsableCollection IBrowsable.GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preLoadAttributes, BrowsableCollectionBehavior collectionBehavior) 
        {
            if (relationNames == null) 
            {
                throw new ArgumentNullException("relationNames");
            }

            // Each call must name exactly one relation.
            if (relationNames.Length != 1) 
            {
                throw new ArgumentException("Multi relation query is not supported.", "relationNames");
            }
      
            string relationName = relationNames[0];

            // Relation names are compared ordinally and case-sensitively.
            if(String.Equals(relationName, "Parent"))    
            {
                IBrowsable[] resultBrowsables = { m_Parent };
                return new BrowsableCollection(resultBrowsables, collectionBehavior);
            }
            else if(String.Equals(relationName, "PlcUnitSystemGroup") && !IsDeleted)
            {
                // Reached only while the parent is not deleted; for a deleted parent this relation
                // falls through to NotSupportedException.
                IBrowsable[] result = { m_FolderBrowsable };
                return new BrowsableCollection(result, collectionBehavior);
            }
            else
            {
                throw new NotSupportedException("The relation name '" + relationName + "' is not supported.");
            }
        }

        /// <summary>
        /// Public so that GetRelatedObjects can read it without a cast to IBrowsable.
        /// </summary>
        public bool IsDeleted 
        {
            get
            {
                return m_Parent.IsDeleted;
            }
        }

        string IBrowsableTypeInfo.TypeName 
        { 
            // object.ToString gives the class's full type name.
            get { return this.ToString(); }  
        }

        IBrowsableTypeInfo[] IBrowsableTypeInfo.GetBaseTypes()
        {
            throw new NotSupportedException();
        }

        string IBrowsableTypeInfo.GetNameOfNameAttribute()
        {
            // An empty string means the type has no name attribute.
            return String.Empty;
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedTypeName(bool plural)
        {
            throw new NotSupportedException();
        }

        MultiLanguageString IBrowsableTypeInfo.GetLocalizedAttributeName(string attributeName)
        {
            throw new NotSupportedException();
        }

        ImageResource IBrowsableTypeInfo.GetIcon()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Names the loader DLC used to rebuild this provider from a written ID.
        /// </summary>
        string ICommonObjectIdSupport.ResolverDlcId
        {
            get
            {
                return "Siemens.Welrator.Lang.Openness.DOL.ProgUnit.Services.PlcUnitProviderLoader";
            }
        }

        object ICommonObjectIdSupport.WriteId(object commonObject, CommonObjectIdFormat format, ICommonObjectIdWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // The written data holds only a fixed marker and no state of this instance; the parent
            // object is what is returned to the caller.
            writer.WriteString("Siemens.Welrator.Lang.Openness.DOL.ProgUnit.Services.PlcUnitProvider");
            return m_Parent;
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            if(serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }

            // A request for any interface this class implements, including
            // IWorkingContextProvider, returns the object itself.
            if (serviceType.IsInstanceOfType(this))
            {
                return this;
            }

            // Return 'null' if the service is not supported
            return null;
        }

        IWorkingContext IWorkingContextProvider.WorkingContext
        {
            get
            {
                // The parent must implement IServiceProvider, or the cast throws
                // InvalidCastException. If it offers no working-context provider, an
                // EnvironmentException naming the parent's type name is thrown.
                IWorkingContextProvider workingContextProvider = ((IServiceProvider)m_Parent).GetService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
                if(workingContextProvider == null)
                {
                    throw new EnvironmentException("The browsable type '" + m_Parent.GetBrowsableType().TypeName + "'" + " does not support IWorkingContextProvider.");
                }
                
                return workingContextProvider.WorkingContext;
            }
        }

    }
}
