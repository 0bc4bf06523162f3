/*
 * Rebuilds the link between a copied block instance and a library type version, and writes that
 * link out as XML. On import, the public relink entry point reads an IsUserLibraryElement expando
 * from the instance into a LibraryTypeInformationContainer. It resolves the type and version
 * through the library browser and then takes either the in-test path or the released path. On
 * success it removes the expando; on failure it deletes the instance. In the other direction,
 * ExportLibraryTypeInformation gathers type, version, culture, predecessor, client-part and
 * dependency data and writes it as one IsUserLibraryElement XML element. Several steps briefly set
 * a DependencyInstantiationMode on a version logic object and reset it to Undefined afterwards.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
  /// <summary>
  /// Provides a collection of helper functions for handling library types in BlockLogic.
  /// </summary>
  public static partial class LibraryTypeHelper
  {
    /// <summary>
    /// Relinks the instance with the library type version that is suggested through its expando node.
    /// </summary>
    /// <param name="instanceCoreObject">The instance core object to relink with library type version</param>
    /// <param name="dependencyInstantiationMode">Indicates whether the instantiation was triggered by the user or programmatically.</param>
    /// <param name="feedbackContext">The feedback context to report appropriate feedback and errors.</param>
    /// <param name="parentMessageCell">The parent message cell to assign created message for the specified feedback context.</param>
    /// <param name="iecplFacade">The IECPL facade.</param>
    /// <returns>true, if relinking was successful, otherwise false</returns>
    /// <exception cref="T:System.ArgumentNullException"><paramref name="instanceCoreObject"/> or
    /// <paramref name="iecplFacade"/> is <c>null</c>.</exception>
    public static bool RelinkInstanceWithLibraryTypeVersion(ICoreObject instanceCoreObject, DependencyInstantiationMode dependencyInstantiationMode, IFeedbackContext feedbackContext, Automation.CommonServices.IMessageCell parentMessageCell, IIecplFacade iecplFacade)
    {
      if (instanceCoreObject == null)
        throw new ArgumentNullException(nameof (instanceCoreObject));
      if (iecplFacade == null)
        throw new ArgumentNullException(nameof (iecplFacade));
      LibraryTypeInformationContainer informationContainer;
      // An instance without the expando has nothing to relink, so this counts as success and the
      // instance is left untouched.
      if (!LibraryTypeHelper.ProcessIsUserLibraryElementExpandoAttribute(instanceCoreObject, out informationContainer))
        return true;
      // The controller target found for the instance supplies the working context from which the
      // library browser is loaded in the private overload.
      bool succeeded = LibraryTypeHelper.RelinkInstanceWithLibraryTypeVersion(informationContainer, iecplFacade.GetControllerTarget(instanceCoreObject), instanceCoreObject, instanceCoreObject.GetName(), dependencyInstantiationMode, feedbackContext, parentMessageCell, iecplFacade);
      // Either outcome changes the instance: on success the expando is removed so the relink is
      // not repeated, and on failure the instance itself is deleted. An exception thrown during
      // relinking, such as the namespace validation failure, leaves this method before either
      // step.
      if (succeeded)
      {
        // The relink may already have deleted the instance or be deleting it, so the expando is
        // only removed from a live object.
        if (!instanceCoreObject.IsDeleted && !instanceCoreObject.IsDeleting)
          LibraryTypeHelper.RemoveIsUserLibraryElementExpandoAttribute(instanceCoreObject);
      }
      else
        instanceCoreObject.Delete();
      return succeeded;
    }

    /// <summary>
    /// Discards the version <paramref name="versionObject"/> and adapts its <see cref="T:Siemens.Simatic.PlcLanguages.BlockLogic.DependencyInstantiationMode"/>.
    /// </summary>
    /// <param name="versionObject">The version to discard.</param>
    /// <param name="dependencyInstantiationMode">Indicates whether the instantiation was triggered by the user or programmatically.</param>
    /// <exception cref="T:System.ArgumentNullException"><paramref name="versionObject"/> is <c>null</c>.</exception>
    public static void DiscardLibraryTypeVersionBeforeRelinkInstance(IVersionObject versionObject, DependencyInstantiationMode dependencyInstantiationMode)
    {
      if (versionObject == null)
        throw new ArgumentNullException(nameof (versionObject));
      // Only versions still in work are discarded; released or other versions are left as they
      // are, and the call returns quietly.
      if (!versionObject.IsInWork())
        return;
      // The cast throws InvalidCastException if the version is not the by-copy IECPL logic object.
      // The mode is set only for the duration of Discard and reset to Undefined afterwards, so
      // later operations on the same object don't see it.
      ByCopyIECPLVersionLogicObject logicObject = (ByCopyIECPLVersionLogicObject) versionObject;
      logicObject.DependencyInstantiationMode = dependencyInstantiationMode;
      versionObject.Discard();
      logicObject.DependencyInstantiationMode = DependencyInstantiationMode.Undefined;
    }

    /// <summary>
    /// Exports all the necessary library information of <paramref name="libraryTypeVersionCoreObject"/> into
    /// <paramref name="xmlWriter"/>. This includes the library type attributes such as type name, type namespace, version guid, reference name, etc..
    /// </summary>
    /// <remarks>
    /// It internally calls <see cref="M:Siemens.Simatic.PlcLanguages.BlockLogic.LibraryTypes.LibraryTypeHelper.ExportLibraryTypeInformation(Siemens.Simatic.PlcLanguages.BlockLogic.ExportMode,Siemens.Automation.ObjectFrame.ICoreObject,Siemens.Automation.ObjectFrame.ICoreObject,Siemens.Automation.ObjectFrame.ICoreObject,System.Xml.XmlWriter,Siemens.Simatic.PlcLanguages.Utilities.IIecplFacade)"/> for exporting the main contents.
    /// </remarks>
    /// <param name="exportMode">The Export Mode.</param>
    /// <param name="instanceCoreObject">The instance core object which contains the library type element of interest.</param>
    /// <param name="libraryTypeVersionCoreObject">The version core object of the library type.</param>
    /// <param name="xmlWriter">The XML writer to which the export has to be written.</param>
    /// <param name="iecplFacade">The IECPL facade.</param>
    /// <exception cref="!:System.NullReferenceException">Version Object's Type is null</exception>
    private static void ExportLibraryTypeInformation(ExportMode exportMode, ICoreObject instanceCoreObject, ICoreObject libraryTypeVersionCoreObject, XmlWriter xmlWriter, IIecplFacade iecplFacade)
    {
      // Reaches the type through the version's IVersionObject service, then takes the core object
      // of its logic object. If that core object is null, nothing at all is written to the XML
      // writer.
      ICoreObject coreObject = ((ILogicObject) libraryTypeVersionCoreObject.AccessService<IVersionObject>().GetTypeObject()).CoreObject;
      if (coreObject == null)
        return;
      LibraryTypeHelper.ExportLibraryTypeInformation(exportMode, instanceCoreObject, coreObject, libraryTypeVersionCoreObject, xmlWriter, iecplFacade);
    }

    /// <summary>
    /// Exports all the necessary library information of <paramref name="libraryTypeCoreObject"/> into
    /// <paramref name="xmlWriter"/>. This includes the library type attributes such as type name, type namespace, version guid, reference name, etc..
    /// </summary>
    /// <param name="exportMode">The Export Mode.</param>
    /// <param name="instanceCoreObject">The instance core object which contains the library type element of interest.</param>
    /// <param name="libraryTypeCoreObject">The type core object of the library type that is encapsulated by the type element of interest.</param>
    /// <param name="libraryTypeVersionCoreObject">The version core object of the library type.</param>
    /// <param name="xmlWriter">The XML writer to which the export has to be written.</param>
    /// <param name="iecplFacade">The IECPL facade.</param>
    private static void ExportLibraryTypeInformation(ExportMode exportMode, ICoreObject instanceCoreObject, ICoreObject libraryTypeCoreObject, ICoreObject libraryTypeVersionCoreObject, XmlWriter xmlWriter, IIecplFacade iecplFacade)
    {
      // The type guid, name and author come from the type object, while the namespace is read from
      // the version object.
      ITypeInfo attributeSet = libraryTypeCoreObject.GetAttributeSet<ITypeInfo>();
      string str1 = attributeSet.TypeGuid.ToString();
      ICoreAttributes coreAttributes1 = libraryTypeCoreObject.GetCoreAttributes();
      string name = coreAttributes1.Name;
      string typeNamespace = LibraryTypeHelper.GetTypeNamespace(libraryTypeVersionCoreObject);
      string author = coreAttributes1.Author;
      string str2 = (string) null;
      CultureInfo cultureInfo = (CultureInfo) null;
      // Document instance objects get no comments or editing cultures. Both culture variables stay
      // null in that case, and the culture attributes below are written under the same test, so
      // their Name is never read while null.
      if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instanceCoreObject))
      {
        ICultureManager cultureManager = PLCLibraryUtilities.GetCultureManager(libraryTypeCoreObject);
        cultureInfo = cultureManager.EditingCulture;
        // The comment is the multilingual text for the type's current editing culture. If no
        // comment exists, str2 stays null and the Comment attribute is omitted.
        if (coreAttributes1.Comment != null)
          str2 = coreAttributes1.Comment[cultureInfo];
      }
      IVersionInfo attributeSet1 = libraryTypeVersionCoreObject.GetAttributeSet<IVersionInfo>();
      string str3 = attributeSet1.VersionGuid.ToString();
      // The display version joins major, minor and build with dots; for example, version 1.2.3
      // becomes "1.2.3".
      string str4 = attributeSet1.Version.Major.ToString() + "." + attributeSet1.Version.Minor.ToString() + "." + attributeSet1.Version.Build.ToString();
      string str5 = string.Empty;
      IInstanceObject byCopyInstanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
      IVersionObject version = byCopyInstanceObject.GetVersion();
      // Looks through all versions of the instance's type for the default one. The first version
      // that reports itself as default supplies DefaultVersionGuid. If none does, the attribute is
      // still written with an empty string.
      foreach (IVersionObject version1 in version.GetTypeObject().GetVersions())
      {
        if (version1.IsDefaultVersion())
        {
          str5 = version1.Guid.ToString();
          break;
        }
      }
      ICoreAttributes coreAttributes2 = libraryTypeVersionCoreObject.GetCoreAttributes();
      string str6 = coreAttributes2.Author;
      string str7 = (string) null;
      CultureInfo cultureInfo1 = (CultureInfo) null;
      if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instanceCoreObject))
      {
        cultureInfo1 = PLCLibraryUtilities.GetCultureManager(libraryTypeVersionCoreObject).EditingCulture;
        if (coreAttributes2.Comment != null)
          str7 = coreAttributes2.Comment[cultureInfo1];
      }
      ICoreLibObjectAttributes attributeSet2 = libraryTypeVersionCoreObject.GetAttributeSet<ICoreLibObjectAttributes>();
      // Only InWork maps to "in-test"; every other state is exported as "released".
      string str8 = attributeSet2.State == CoreLibObjectState.InWork ? "in-test" : "released";
      bool isWriteProtected = false;
      // Write protection is looked up only for released versions. The attribute is written only
      // when protection is true, so a missing attribute means false.
      if (attributeSet2.State == CoreLibObjectState.Released)
      {
        ITypeObject typeObjectFromTypeCoreObject = IecplLibraryTypeHelper.GetTypeObjectFromTypeCoreObject(libraryTypeCoreObject);
        isWriteProtected = typeObjectFromTypeCoreObject.IsWriteProtected();
      }
      string str9 = (string) null;
      IByCopyVersionObject versionObject = IecplLibraryTypeHelper.GetByCopyVersionObjectFromVersionCoreObject(libraryTypeVersionCoreObject);
      // The predecessor guid is exported only when the version has a previous version. On import,
      // the in-test relink path needs it to find the version from which it recreates the working
      // copy.
      if (versionObject.TryGetPrevious(out IVersionObject previousVersion))
      {
        IVersionInfo attributeSet3 = previousVersion.CoreObject.GetAttributeSet<IVersionInfo>();
        str9 = attributeSet3.VersionGuid.ToString();
      }
      string reference = (string) null;
      // The reference name is the name of the version's main visible part, and it is omitted if
      // there is no such part.
      ICoreObject mainVisiblePartOfVersionCoreObject = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(libraryTypeVersionCoreObject);
      if (mainVisiblePartOfVersionCoreObject != null)
        reference = mainVisiblePartOfVersionCoreObject.GetName();
      // Nothing is written unless both the type guid and the version guid are present and neither
      // is the all-zero Guid. The element therefore starts only after every value it needs has
      // been gathered.
      if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str3) || (string.IsNullOrEmpty(str4) || string.IsNullOrEmpty(str8)) || (Guid.Empty.ToString().Equals(str1) || Guid.Empty.ToString().Equals(str3)))
        return;
      // All attributes below belong to this element, which stays open until the final
      // WriteEndElement. The AdditionalParts and dependency child elements are nested inside it.
      xmlWriter.WriteStartElement(LibraryTypeHelper.s_IsUserLibraryElementTagName);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_TypeGuidAttributeName, str1);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VersionGuidAttributeName, str3);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_DisplayVersionAttributeName, str4);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_NameAttributeName, name);
      if (typeNamespace.IsNotEmpty())
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_NamespaceAttributeName, typeNamespace);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_AuthorAttributeName, author);
      if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instanceCoreObject))
      {
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_TypeEditingCulture, cultureInfo.Name);
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VersionEditingCulture, cultureInfo1.Name);
      }
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_DefaultVersionGuid, str5);
      if (str2 != null)
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_CommentAttributeName, str2);
      if (isWriteProtected)
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_WriteProtectionAttributeName, isWriteProtected.ToString());
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VerAuthorAttributeName, str6);
      if (str7 != null)
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VerCommentAttributeName, str7);
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VerStateAttributeName, str8);
      if (str9 != null)
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_PreVerGuidAttributeName, str9);
      if (reference != null)
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_ReferenceNameAttributeName, reference);
      // Only released versions carry a finalization time. It is read through the property adapter
      // and written in XML UTC format as the last-change attribute.
      if (attributeSet2.State == CoreLibObjectState.Released)
      {
        DateTime utcTime = (DateTime) libraryTypeVersionCoreObject.GetAdapter("Siemens.Automation.CommonServices.Library.Model.IVersionInfo.FinalizationTime").PropertyValue;
        string str10 = XmlConvert.ToString(utcTime, XmlDateTimeSerializationMode.Utc);
        xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VerLastChangeAttributeName, str10);
      }
      xmlWriter.WriteAttributeString(LibraryTypeHelper.s_VersionAttributeName, "13.0.0.0");
      List<AdditionalPartDataContainer> parts = new List<AdditionalPartDataContainer>();
      // Scans the visible parts of the version. For each part, it asks the client handlers that
      // add dependencies whether the part is a client block. The first handler that claims a part
      // supplies its client ID and the reference name decoded from the part's name.
      ICoreObjectCollection linkedObjects = versionObject.CoreObject.GetLinkedObjects(CoreLibraryObject.VisibleParts, (GetLinkedObjectsFlags) 32);
      string clientID = string.Empty;
      string referenceName = string.Empty;
      foreach (ICoreObject coreObject in (IEnumerable) linkedObjects)
      {
        IList<IHandleClientSpecificObjects> clientDlcs = LibraryTypeHelper.RetrieveClientDlcsAddingDependencies(versionObject.CoreObject);
        bool isClientBlock = false;
        foreach (IHandleClientSpecificObjects clientSpecificObjects in (IEnumerable<IHandleClientSpecificObjects>) clientDlcs)
        {
          isClientBlock = clientSpecificObjects.IsClientBlock(coreObject);
          if (isClientBlock)
          {
            LibraryDependencyHelper.TryGetCrypticName(coreObject.GetName(), out referenceName);
            clientID = clientSpecificObjects.ClientID.ToString();
            break;
          }
        }
        LibraryDependencyHelper.TryGetRole(coreObject.GetName(), out string _);
      }
      // The two values are overwritten by each matching part and never reset, so the
      // AdditionalParts list holds at most one entry: the values from the last matching part, or
      // nothing if no part matched or either value is empty.
      if (clientID.IsNotNullOrEmpty() && referenceName.IsNotNullOrEmpty())
      {
        AdditionalPartDataContainer partDataContainer = new AdditionalPartDataContainer()
        {
          ReferenceName = referenceName,
          ClientGuid = clientID
        };
        parts.Add(partDataContainer);
      }
      // The AdditionalParts wrapper is written only when there is an entry. Each Part element
      // carries the reference name and stores the client guid as its data attribute.
      if (parts.Count > 0)
      {
        xmlWriter.WriteStartElement(LibraryTypeHelper.s_AdditionalPartsTagName);
        foreach (AdditionalPartDataContainer partDataContainer in parts)
        {
          xmlWriter.WriteStartElement(LibraryTypeHelper.s_PartTagName);
          xmlWriter.WriteAttributeString(LibraryTypeHelper.s_ReferenceNameAttributeName, partDataContainer.ReferenceName);
          xmlWriter.WriteAttributeString(LibraryTypeHelper.s_DataAttributeName, partDataContainer.ClientGuid);
          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
      }
      // In editable-storage export, dependencies are collected from the library version, or left
      // as an empty element for unreleased versions. In any other mode, dependencies are read from
      // the instance, and only for versions that are not in work. An in-work version in that mode
      // gets no dependency element at all.
      if (exportMode == ExportMode.EditableStorage)
        LibraryTypeHelper.CollectDependencyInformationWriteToXml(instanceCoreObject, xmlWriter, iecplFacade, attributeSet2, versionObject);
      else if (!versionObject.IsInWork())
      {
        IInstanceObject instanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
        IDictionary<string, IDependencyInformationContainer> dependenciesFromInstance = LibraryTypeHelper.RetrieveDependencyInformationFromInstance(instanceObject, versionObject);
        LibraryTypeHelper.WriteXmlFromDependencyInformation(dependenciesFromInstance, xmlWriter);
      }
      xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Released versions get their dependency information collected against the instance's
    /// controller target and written as XML. Any other state writes an empty
    /// IecplLibTypeDependencies element, so the output always contains the element in
    /// editable-storage mode.
    /// </summary>
    private static void CollectDependencyInformationWriteToXml(ICoreObject instanceCoreObject, XmlWriter xmlWriter, IIecplFacade iecplFacade, ICoreLibObjectAttributes coreLibObjectAttributes, IByCopyVersionObject versionObject)
    {
      if (coreLibObjectAttributes.State == CoreLibObjectState.Released)
      {
        ICoreObject controllerTarget = iecplFacade.GetControllerTarget(instanceCoreObject);
        IDictionary<string, IDependencyInformationContainer> dependenciesOnVersionObject = LibraryTypeHelper.CollectDependencyInformationOnVersionObject(controllerTarget, versionObject);
        LibraryTypeHelper.WriteXmlFromDependencyInformation(dependenciesOnVersionObject, xmlWriter);
      }
      else
      {
        xmlWriter.WriteStartElement("IecplLibTypeDependencies");
        xmlWriter.WriteEndElement();
      }
    }

    /// <summary>
    /// Processes the <see cref="P:Siemens.Automation.ObjectFrame.ICoreObject.Expando"/> of the <paramref name="instanceCoreObject"/> to see
    /// if it has the IsUserLibraryElementTag.
    /// </summary>
    /// <remarks>The function returns true if the IsUserLibraryElementTag is found. If the instance has no
    /// such expando attribute, then the function stores null in the out parameter
    /// <paramref name="libraryTypeInformationContainer"/> and returns false.
    /// </remarks>
    /// <param name="instanceCoreObject">The instance core object whose expando node is to be processed.</param>
    /// <param name="libraryTypeInformationContainer">The library type information container if ExpandoNode
    ///             contains  IsUserLibraryElementTag.</param>
    /// <returns>Returns true if ExpandoNode contains the element of interest.</returns>
    private static bool ProcessIsUserLibraryElementExpandoAttribute(ICoreObject instanceCoreObject, out LibraryTypeInformationContainer libraryTypeInformationContainer)
    {
      // The out value is null only when the instance has no such expando. Once an expando exists,
      // the overload it calls always assigns a container, even when the tag is not found.
      bool foundLibraryTypeElement = false;
      libraryTypeInformationContainer = (LibraryTypeInformationContainer) null;
      CoreXmlBlob libraryTypeElementExpando = LibraryTypeHelper.GetIsUserLibraryElementExpandoAttribute(instanceCoreObject);
      if (libraryTypeElementExpando != null)
        foundLibraryTypeElement = LibraryTypeHelper.ProcessIsUserLibraryElementExpandoAttribute(libraryTypeElementExpando, instanceCoreObject.GetName(), out libraryTypeInformationContainer);
      return foundLibraryTypeElement;
    }

    /// <summary>
    /// Processes the ExpandoAttribute to see if it has the IsUserLibraryElementTag.
    /// </summary>
    /// <param name="coreXmlBlob">The CoreXmlBlob that is to be processed.</param>
    /// <param name="instanceName">Name of the instance.</param>
    /// <param name="libraryTypeInformationContainer">The library type information container if ExpandoNode
    /// contains  IsUserLibraryElementTag.</param>
    /// <returns>Returns true if ExpandoNode contains the element of interest.</returns>
    private static bool ProcessIsUserLibraryElementExpandoAttribute(CoreXmlBlob coreXmlBlob, string instanceName, out LibraryTypeInformationContainer libraryTypeInformationContainer)
    {
      bool containsElement = false;
      // A new container is created before any check, so callers always receive a non-null
      // container from this overload, whether or not the tag is found.
      libraryTypeInformationContainer = new LibraryTypeInformationContainer();
      if (coreXmlBlob != null)
      {
        // The reader is disposed when parsing ends, even if reading throws.
        // ReadLibraryTypeInformation decides from the XML whether the element of interest is
        // there.
        using (XmlReader xmlReader = coreXmlBlob.GetXmlReader())
        {
          containsElement = libraryTypeInformationContainer.ReadLibraryTypeInformation(xmlReader, instanceName);
        }
      }
      return containsElement;
    }

    /// <summary>
    /// Core of the relink. It loads the library browser from the controller target's working
    /// context, resolves the stored type and version guids, and builds a display name for messages.
    /// It then branches on the stored version state. The instance may be null, in which case the
    /// instance object stays null and the name, namespace and validation steps at the end are
    /// skipped. A false result from either branch is passed back so the public caller deletes the
    /// instance.
    /// </summary>
    private static bool RelinkInstanceWithLibraryTypeVersion(LibraryTypeInformationContainer instanceInformation, ICoreObject controllerTarget, ICoreObject instanceCoreObject, string instanceName, DependencyInstantiationMode dependencyInstantiationMode, IFeedbackContext feedbackContext, Automation.CommonServices.IMessageCell parentMessageCell, IIecplFacade iecplFacade)
    {
      IByCopyInstanceObject instanceObject = (IByCopyInstanceObject) null;
      if (instanceCoreObject != null)
        instanceObject = IecplLibraryTypeHelper.GetByCopyInstanceObjectFromInstanceCoreObject(instanceCoreObject);
      ILibraryBrowser libraryBrowser = (ILibraryBrowser) controllerTarget.GetWorkingContext().DlcManager.Load("Siemens.Automation.CommonServices.Library.LibraryBrowserDlc");
      LibraryTypeHelper.GetLibraryTypeAndVersionFromInstanceInformation(libraryBrowser, instanceInformation, out ITypeObject typeObject, out IVersionObject versionObject);
      string libraryTypeName = LibraryTypeHelper.ConstructInstanceDisplayNameFromLibraryTypeInformation(instanceName, instanceInformation.TypeName, instanceInformation.DisplayVersion, instanceInformation.VersionState);
      // Stored InWork versions go through the in-test path. Every other state is treated as
      // released, and that path may replace the type and version objects through the ref
      // parameters.
      if (instanceInformation.VersionState == CoreLibObjectState.InWork)
      {
        if (!LibraryTypeHelper.RelinkInTestInstanceWithLibraryTypeVersion(controllerTarget, instanceObject, typeObject, versionObject, libraryBrowser, instanceInformation, libraryTypeName, dependencyInstantiationMode, feedbackContext, parentMessageCell, iecplFacade))
          return false;
      }
      else if (!LibraryTypeHelper.RelinkReleasedInstanceWithLibraryTypeVersion(controllerTarget, instanceObject != null ? instanceObject.CoreObject : (ICoreObject) null, ref typeObject, ref versionObject, libraryBrowser, instanceInformation, libraryTypeName, dependencyInstantiationMode, feedbackContext, parentMessageCell, iecplFacade))
        return false;
      if (instanceCoreObject != null)
      {
        string reason;
        // An invalid namespace for the stored type name stops the relink with an
        // InvalidDataException carrying the validation reason. It is not reported through the
        // feedback context.
        if (!LibraryTypeHelper.ValidateNamespaceAttribute(instanceCoreObject, instanceInformation.TypeName, instanceInformation.TypeNamespace, out reason))
          throw new InvalidDataException(reason);
        // Name and namespace are applied to the type object resolved above, after validation has
        // passed.
        LibraryTypeHelper.SetLibraryTypeName(typeObject, instanceInformation);
        LibraryTypeHelper.SetLibraryTypeNamespace(typeObject, instanceInformation);
      }
      return true;
    }

    private static void GetLibraryTypeAndVersionFromInstanceInformation(ILibraryBrowser libraryBrowser, LibraryTypeInformationContainer instanceInformation, out ITypeObject typeObject, out IVersionObject versionObject)
    {
      // Guid.Parse throws FormatException on a malformed stored guid. The type lookup's result is
      // not checked, so the type object may come back as whatever the browser assigns on failure.
      libraryBrowser.TryGetTypeByGuid(Guid.Parse(instanceInformation.TypeGuid), out typeObject);
      // If the version guid is unknown, the browser's out value is returned as it is.
      if (!libraryBrowser.TryGetVersionByGuid(Guid.Parse(instanceInformation.VersionGuid), out versionObject))
        return;
      IVersionInfo attributeSet = versionObject.CoreObject.GetAttributeSet<IVersionInfo>();
      // A version found by guid is kept only if its major, minor and build numbers all match the
      // stored ones. For example, stored 1.0.2 against a library version numbered 1.0.3 sets the
      // version to null, so the in-test path then searches by guid inside the type and by number.
      if ((int) attributeSet.Version.Major == instanceInformation.MajorVersion && (int) attributeSet.Version.Minor == instanceInformation.MinorVersion && (int) attributeSet.Version.Build == instanceInformation.SubminorVersion)
        return;
      versionObject = (IVersionObject) null;
    }

    private static string ConstructInstanceDisplayNameFromLibraryTypeInformation(string instanceName, string typeName, string displayVersion, CoreLibObjectState versionState)
    {
      // Builds the message label. For example, instance "Motor_DB" with type "Motor" at version
      // "1.0.2" gives "Motor_DB [Motor V 1.0.2]". In-work versions get the localized in-test
      // suffix inserted before the closing bracket.
      string libraryTypeName = string.Format("{0} [{1} V {2}", (object) instanceName, (object) typeName, (object) displayVersion);
      if (versionState == CoreLibObjectState.InWork)
        libraryTypeName = libraryTypeName + " " + new MultiLanguageString("InTestNameExtension", typeof (LibraryTypeHelper)).ToString();
      libraryTypeName += "]";
      return libraryTypeName;
    }

    /// <summary>
    /// Recreates an in-test version for the instance. It needs the stored predecessor version, and
    /// it needs the type not to be write-protected. It first discards whatever in-work version
    /// stands in the way. When there is an instance, it then creates a new in-work copy from the
    /// predecessor and gives that copy the stored guid, version number, comment and author. Each
    /// failure logs a specific feedback message when a feedback context exists and returns false.
    /// </summary>
    private static bool RelinkInTestInstanceWithLibraryTypeVersion(ICoreObject controllerTarget, IByCopyInstanceObject instanceObject, ITypeObject typeObject, IVersionObject versionObject, ILibraryBrowser libraryBrowser, LibraryTypeInformationContainer instanceInformation, string instanceDisplayName, DependencyInstantiationMode dependencyInstantiationMode, IFeedbackContext feedbackContext, Automation.CommonServices.IMessageCell parentMessageCell, IIecplFacade iecplFacade)
    {
      bool hasInstance = instanceObject != null;
      IVersionObject predecessor;
      // The predecessor is required because the new in-test version is created as a working copy
      // of it. If the predecessor cannot be found, the message names the instance, the wanted
      // version guid and the missing predecessor guid.
      if (!libraryBrowser.TryGetVersionByGuid(Guid.Parse(instanceInformation.PredecessorVersionGuid), out predecessor))
      {
        if (feedbackContext != null)
        {
          MessageCellParameters parameters = new MessageCellParameters((ILocationNavigator) null, new object[3]
          {
            (object) instanceDisplayName,
            (object) instanceInformation.VersionGuid,
            (object) instanceInformation.PredecessorVersionGuid
          });
          feedbackContext.Log(LibraryTypeHelper.s_FeedbackBlocklogicServiceID, "BL_RELINKINSTANCE_NEEDEDVERSIONNOTFOUND", DisplayStrategy.WithoutPrefix, parameters, (string[]) null, parentMessageCell);
        }
        return false;
      }
      // A write-protected type cannot receive a new in-test version, so relinking fails before
      // anything is discarded.
      if (typeObject.IsWriteProtected())
      {
        if (feedbackContext != null)
        {
          MessageCellParameters parameters = new MessageCellParameters((ILocationNavigator) null, new object[3]
          {
            (object) instanceDisplayName,
            (object) instanceInformation.TypeName,
            (object) instanceInformation.TypeGuid
          });
          feedbackContext.Log(LibraryTypeHelper.s_FeedbackBlocklogicServiceID, "BL_RELINKINSTANCE_TYPEISWRITEPROTECTED", DisplayStrategy.WithoutPrefix, parameters, (string[]) null, parentMessageCell);
        }
        return false;
      }
      // With no exact guid-and-number match from the browser, a matching version is looked up
      // inside the type. The lookup tries the stored guid first, then falls back to the first
      // version whose number equals the stored major.minor.subminor.
      if (versionObject == null)
      {
        IVersionObject matchingVersion;
        bool versionFound = false;
        // new Guid throws FormatException on a malformed stored guid. It is not guarded like the
        // browser lookups.
        versionFound = typeObject.TryGetVersionByGuid(new Guid(instanceInformation.VersionGuid), out matchingVersion);
        if (!versionFound)
        {
          LibraryVersion nonIntegrationData = new LibraryVersion(instanceInformation.MajorVersion, instanceInformation.MinorVersion, instanceInformation.SubminorVersion);
          foreach (IVersionObject version in typeObject.GetVersions())
          {
            if (version.GetVersionNumber().Equals((object) nonIntegrationData))
            {
              matchingVersion = version;
              versionFound = true;
              break;
            }
          }
        }
        // A matching version is discarded so it can be rebuilt. If the discard fails, relinking
        // stops with whatever feedback TryDiscardLibraryTypeVersion logged.
        if (versionFound && !LibraryTypeHelper.TryDiscardLibraryTypeVersion(matchingVersion, controllerTarget, dependencyInstantiationMode, instanceDisplayName, instanceInformation.TypeName, instanceInformation.VersionGuid, instanceInformation.DisplayVersion, hasInstance, feedbackContext, parentMessageCell, iecplFacade))
          return false;
        // After the optional discard, any in-test version still on the type blocks the relink.
        // This keeps the working copy created below from being added beside an existing in-test
        // version.
        IVersionObject versionInTest = typeObject.GetVersionInTest();
        if (versionInTest != null)
        {
          if (feedbackContext != null)
          {
            MessageCellParameters parameters = new MessageCellParameters((ILocationNavigator) null, new object[4]
            {
              (object) instanceDisplayName,
              (object) instanceInformation.TypeName,
              (object) instanceInformation.VersionGuid,
              (object) instanceInformation.DisplayVersion
            });
            feedbackContext.Log(LibraryTypeHelper.s_FeedbackBlocklogicServiceID, "BL_RELINKINSTANCE_ANOTHERINTESTVERSIONPRESENT", DisplayStrategy.WithoutPrefix, parameters, (string[]) null, parentMessageCell);
          }
          return false;
        }
      }
      else
      {
        // When the exact version exists, the callers of the instance are first relinked to it,
        // except for document instance objects. The version is then discarded. The order matters
        // because the callers are moved while the version still exists.
        if (hasInstance && !LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instanceObject.CoreObject))
          LibraryTypeHelper.TryRelinkCallersOfInstanceOfVersionToTarget(versionObject, instanceObject.CoreObject, iecplFacade, false);
        if (!LibraryTypeHelper.TryDiscardLibraryTypeVersion(versionObject, controllerTarget, dependencyInstantiationMode, instanceDisplayName, instanceInformation.TypeName, instanceInformation.VersionGuid, instanceInformation.DisplayVersion, hasInstance, feedbackContext, parentMessageCell, iecplFacade))
          return false;
      }
      // Without an instance there is nothing to attach. The discard steps above are the whole
      // effect, and the result is still true.
      if (hasInstance)
      {
        ICoreObject coreObject = predecessor.CoreObject;
        RelationId relationId = CoreObject.IsTypeOf;
        // Links the predecessor to the instance through the IsTypeOf relation before the working
        // copy is created from it for that instance.
        coreObject.AddLink((RelationId) relationId.Id, instanceObject.CoreObject);
        ByCopyIECPLVersionLogicObject logicObject = (ByCopyIECPLVersionLogicObject) predecessor;
        logicObject.DependencyInstantiationMode = dependencyInstantiationMode;
        // The mode is set on the predecessor only while the in-work copy is created, then reset to
        // Undefined.
        IByCopyVersionObject workingCopy = ((IByCopyVersionObject) predecessor).CreateInWorkCopy(instanceObject);
        logicObject.DependencyInstantiationMode = DependencyInstantiationMode.Undefined;
        string str = instanceInformation.VersionGuid;
        // The new working copy takes the version guid recorded in the XML. References that stored
        // that guid therefore resolve to the recreated in-test version.
        workingCopy.CoreObject.GetAttributeSet<IVersionInfo>().VersionGuid = new Guid(str);
        IServiceProvider service1 = (IServiceProvider) workingCopy.CoreObject;
        ((IPropertyContainer) service1.GetService(typeof (IPropertyContainer)))["Siemens.Automation.CommonServices.Library.AdapterExtender.Edit"].PropertyValue = (object) new LibraryVersion(instanceInformation.MajorVersion, instanceInformation.MinorVersion, instanceInformation.SubminorVersion);
        // Comment and author are overwritten only when the stored information has them; otherwise
        // the values the working copy received at creation stay.
        if (instanceInformation.VersionComment != null)
          ((ILogicObject) workingCopy).GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Comment").PropertyValue = (object) instanceInformation.VersionComment;
        if (instanceInformation.VersionAuthor != null)
          ((ILogicObject) workingCopy).GetAdapter("Siemens.Automation.ObjectFrame.ICoreAttributes.Author").PropertyValue = (object) instanceInformation.VersionAuthor;
        // Document instance objects skip relinking of the interface model root. All other
        // instances have their type library root pointed at the predecessor version.
        if (!LibraryTypeHelper.CheckIfCoreObjectIsDocumentInstanceObject(instanceObject.CoreObject))
          InterfaceModelHelper.RelinkTypeLibRootToInstance(instanceObject.CoreObject, predecessor.CoreObject);
      }
      return true;
    }
  }
}
