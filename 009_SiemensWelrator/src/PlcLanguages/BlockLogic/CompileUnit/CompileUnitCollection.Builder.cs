using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.DomainServices.Online.Int.BL.OnlineObjects;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.CompileUnit
{
    internal sealed partial class CompileUnitCollection
    {
       


        /// <summary>
        /// Creates a unit in one of three ways: as a new core object, from an existing core object,
        /// or from an XML import with a given net id. Instance registers each new unit in the
        /// collection's m_Instances.
        /// </summary>
        private sealed class Builder : ICompileUnitBuilder
        {
            // nesessary Input from collection
            private readonly IBlock m_Parent;
            private readonly ICoreContext m_CoreContext;
            private readonly CompileUnitCollection m_Collection;
            private readonly IProtectionStateProvider m_ProtectionState;
            private readonly bool m_IsOnline;
            private readonly bool m_FromImport;
            private readonly bool m_IsTransient;

            // data for the CoreObject
            private ICoreObject m_CoreObject;

            // Data for CUData
            private ProgrammingLanguage m_Language;
            private int m_RefId;

            private CompileUnit m_Instance;

            // Data for CoreAttributes
            private string m_Title = string.Empty;
            private UnitSubtype m_UnitSubType = UnitSubtype.Standard;

            // Data for CUData (a new unit's context is the default one, Plain, which the unit compilers attach to)
            private string m_ProgrammingContext = "Plain";

            private bool m_InheritLibVersion;
            private string m_XmlData = string.Empty;
            private Version m_XmlDataVersion = new Version(0, 0, 0, 0);
            private string m_ExternalXmlData = string.Empty;
            private string m_AdditionalXmlData = string.Empty;
            private Version m_AdditionalXmlDataVersion = new Version(1, 0, 0, 0);

            // Data for CUCommentData
            private string m_Comment = string.Empty;
            
            // creation per new data
            private Builder(
                IBlock parent, 
                IProtectionStateProvider protectionState, 
                CompileUnitCollection collection, 
                bool isOnline)
            {
                m_Parent = parent;
                m_CoreContext = m_Parent.CoreObject.Context;
                // A new core object is created with the same transience as the parent's core
                // object.
                m_IsTransient = m_Parent.CoreObject.IsTransient;
                m_ProtectionState = protectionState;
                m_Collection = collection;
                m_IsOnline = isOnline;
            }

            // creation on existing object - e.g. in loading
            private Builder(
                IBlock parent, 
                IProtectionStateProvider protectionState, 
                CompileUnitCollection collection, 
                bool isOnline,
                ICoreObject coreObject)
                : this(parent, protectionState, collection, isOnline)
            {
                // An existing core object keeps its stored RefID; nothing is acquired for it.
                m_CoreObject = coreObject;
                // get RefID out of ICompiluUnitData
                m_RefId = m_CoreObject.GetAttributeSet<ICompileUnitData>().RefID;
            }



            // import/new object - so attributes are populated with values from xml import
            private Builder(
                IBlock parent, 
                IProtectionStateProvider protectionState, 
                CompileUnitCollection collection, 
                bool isOnline,
                int refId)
                : this(parent, protectionState, collection, isOnline)
            {
                m_RefId = refId;
                m_FromImport = true;
            }

            /// <summary>
            /// Creates a new <see cref="ICompileUnitBuilder"/> based on no declared CoreObject.
            /// A new CoreObject is to be created when the buidler is finished.
            /// </summary>
            /// <returns>The <see cref="ICompileUnitBuilder"/>.</returns>
            internal static ICompileUnitBuilder ForNewCompileUnit(
                IBlock parent,
                IProtectionStateProvider protectionState,
                CompileUnitCollection collection,
                bool isOnline)
            {
                return new Builder(parent, protectionState, collection, isOnline);
            }

            /// <summary>
            /// Creates a new <see cref="ICompileUnitBuilder"/> based on the given CoreObject
            /// </summary>
            /// <returns>The <see cref="ICompileUnitBuilder"/>.</returns>
            internal static ICompileUnitBuilder FromCoreObject(
                IBlock parent,
                IProtectionStateProvider protectionState,
                CompileUnitCollection collection,
                bool isOnline,
                ICoreObject coreObject)
            {
                return new Builder(parent, protectionState, collection, isOnline, coreObject);
            }

            internal static ICompileUnitBuilder FromXmlImport(
                IBlock parent,
                IProtectionStateProvider protectionState,
                CompileUnitCollection collection,
                bool isOnline,
                int refId)
            {
                // A refId of 0 gets a freshly acquired id, and any other value is kept. For
                // example, 0 becomes the next id from NetIdProvider, while 7 stays 7 and is
                // recorded as used when the core object is created.
                var correctedRefId = refId != 0
                    ? refId
                    : collection.NetIdProvider.AcquireId();

                return new Builder(parent, protectionState, collection, isOnline, correctedRefId);
            }

            #region ICompileUnitBuilder Members

            /// <summary>
            /// Getter for the CoreContext.
            /// </summary>
            /// <returns>CoreContext provided upon creation</returns>
            public ICoreContext CoreContextValue
            {
                get { return m_CoreContext; }
            }

            public ICoreObject CoreObjectValue
            {
                // The core object is created on first access from the values set so far. Setters
                // called afterwards do not reach it, so all setters must come first.
                get { return m_CoreObject ?? (m_CoreObject = CreateCoreObject()); }
            }

            public IBlock Parent
            {
                get { return m_Parent; }
            }

            ICompileUnit ICompileUnitBuilder.Instance
            {
                get
                {
                    return Instance;
                }
            }

            /// <summary>
            /// A cached or registered instance is returned when it is not deleting or deleted.
            /// Otherwise a new instance replaces the registry entry for the core object id.
            /// </summary>
            private CompileUnit Instance
            {
                get
                {
                    if (m_Instance != null)
                    {
                        return m_Instance;
                    }

                    // A new core object has no registered instance yet, so construction follows
                    // directly.
                    if (m_CoreObject == null)
                    {
                        m_CoreObject = CreateCoreObject();
                    }
                    else if(m_Collection.m_Instances.TryGetValue(m_CoreObject.Id, out m_Instance))
                    {
                        if (!m_Instance.IsDeleting && !m_Instance.IsDeleted)
                        {
                            return m_Instance;
                        }

                        // If the instance refers to a deleted object we need a new instance since the deleted instance is invalid
                        m_Collection.m_Instances.Remove(m_CoreObject.Id);
                    }

                    m_Instance = ConstructorImpl();
                    m_Collection.m_Instances.Add(m_CoreObject.Id, m_Instance);

                    return m_Instance;
                }
            }

            /// <summary>
            /// Setter for the CompileUnits ProgrammingContext
            /// </summary>
            /// <param name="context">ProgrammingContext for a BRIVOBEX CU.</param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetProgrammingContext(string context)
            {
                m_ProgrammingContext = context;
                return this;
            }


            /// <summary>
            /// Setter for the CompileUnits Title
            /// </summary>
            /// <param name="title">The Title</param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetTitle(string title)
            {
                m_Title = title;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits unit subtype
            /// </summary>
            /// <param name="unitSubtype">The subtype</param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetUnitSubtype(UnitSubtype unitSubtype)
            {
                m_UnitSubType = unitSubtype;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits Comment
            /// </summary>
            /// <param name="comment">Tue Comment</param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetComment(string comment)
            {
                m_Comment = comment;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits Language
            /// </summary>
            /// <param name="language">Programming language - "UNDEFINED", "FBD", "KOP", "STL", "BRIVOBEX", "GRAPH"</param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetLanguage(ProgrammingLanguage language)
            {
                m_Language = language;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits XmlData
            /// </summary>
            /// <param name="xmlString"></param>
            /// <param name="dataVersion"></param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetXmlData(string xmlString, Version dataVersion)
            {
                m_XmlData = xmlString;
                m_XmlDataVersion = dataVersion;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits external XmlData
            /// </summary>
            /// <param name="xmlString"></param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetExternalXmlData(string xmlString)
            {
                m_ExternalXmlData = xmlString;
                return this;
            }

            /// <summary>
            /// Setter for the CompileUnits additional XmlData
            /// </summary>
            /// <param name="xmlString">XML in string representation</param>
            /// <param name="additionalXmlVersion"></param>
            /// <returns>The builder itself.</returns>
            public ICompileUnitBuilder SetAdditionalXmlData(string xmlString, Version additionalXmlVersion)
            {
                m_AdditionalXmlData = xmlString;
                m_AdditionalXmlDataVersion = additionalXmlVersion;
                return this;
            }

            public ICompileUnitBuilder SetInheritLibVersion(bool inheritLibVersion)
            {
                m_InheritLibVersion = inheritLibVersion;
                return this;
            }
            #endregion

            #region Private Methods

            /// <summary>
            /// This method can only be called once but it populates all attribute sets basing 
            /// on the properties declared on the builder.
            /// </summary>
            /// <returns>The <see cref="ICoreObject"/> as a result of applying the builder attributes.</returns>
            private ICoreObject CreateCoreObject()
            {
                // Runs only when m_CoreObject is still null, as checked by CoreObjectValue and
                // Instance. For a new unit each call acquires another net id.
                PEDictionary<Type, PEDictionary<string, object>> coreAttrInitializer = new PEDictionary<Type, PEDictionary<string, object>>();

                string password = string.Empty;
                ProtectionMode protection = ProtectionMode.NoProtection;

                // The new unit starts with the block's current protection mode and password.
                // Without a provider it gets NoProtection and an empty password.
                if (m_ProtectionState != null)
                {
                    password = m_ProtectionState.Password;
                    protection = m_ProtectionState.Protection;
                }

                var coreAttrInit = CompileUnit.CreateCoreAttributesInitializer(m_CoreContext, m_UnitSubType, m_Title, protection, password, m_IsOnline);
                coreAttrInitializer.Add(coreAttrInit.Key, coreAttrInit.Value);

                // A new unit gets a fresh net id. An imported id is registered as used so that
                // AcquireId does not hand it out again.
                if (!m_FromImport)
                {
                    m_RefId = m_Collection.NetIdProvider.AcquireId();
                }
                else
                {
                    // _Assumption:_ m_RefId was set before with a call to 
                    // the NetIdProvider.AquireId(). So we are right under the
                    // impression that the nudb RefID == m_RefId.
                    m_Collection.NetIdProvider.AddUsedId(m_RefId);
                }

                var cuDataInit = 
                    CompileUnit.CreateCompileUnitDataInitializer(
                        m_Language, 
                        m_RefId, 
                        m_ProgrammingContext,
                        m_XmlData,
                        m_XmlDataVersion,
                        m_AdditionalXmlData,
                        m_AdditionalXmlDataVersion);

                coreAttrInitializer.Add(cuDataInit.Item1, cuDataInit.Item2);

                if (! string.IsNullOrEmpty(m_Comment))
                // only if there is a comment create the comment record 
                {
                    var cuCommentDataInit = CompileUnit.CreateCompileUnitCommentDataInitializer(m_CoreContext, m_Comment, m_IsOnline);
                    coreAttrInitializer.Add(cuCommentDataInit.Key, cuCommentDataInit.Value);
                }

                return CompileUnit.CreateCoreObject(m_CoreContext, m_IsTransient, coreAttrInitializer);
            }

            /// <summary>
            /// Online blocks get OnlineCompileUnit instances. External XML is applied only to units
            /// created from an import, never to units loaded from an existing core object.
            /// </summary>
            private CompileUnit ConstructorImpl()
            {
                var instance = m_IsOnline
                    ? new OnlineCompileUnit(this): new CompileUnit(this);

                // this is new external xml and not at loading time!
                if (m_FromImport && !string.IsNullOrEmpty(m_ExternalXmlData))
                {
                    instance.SetExternalXml(m_ExternalXmlData, m_InheritLibVersion);
                }
                return instance;
            }
            #endregion
        }
    }
}
