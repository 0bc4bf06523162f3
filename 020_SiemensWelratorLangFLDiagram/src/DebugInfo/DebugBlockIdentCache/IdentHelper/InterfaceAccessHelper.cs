/*
 * Caches interface-access idents for a debug block ident cache and stores them as XML. An access
 * with no access objects is absolute and is described by offset, parameter area, section and type.
 * An access with access objects is symbolic and is described by a path of named elements whose
 * array indices are other idents. CacheIdent copies an ident into this helper's IdentDepository or
 * IdentManager and checks the copy with CompareBinaryCoding and HasSameContent. For symbolic
 * copies it stores the path, with indices given as debug-cache ref ids, in
 * DebugBlockIdentCache.AssociatedIdents under the ref id. WriteIdentXml and ReadIdentXml serialize
 * and rebuild from that same shared entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Xml;

using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.XmlUtilities;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
  /// <summary>
  /// Implements IIdentHelper for interface accesses, on top of the SimaticStorageHelper base that
  /// writes and reads the operand, name and storage attributes.
  /// </summary>
  internal class InterfaceAccessHelper : SimaticStorageHelper, IIdentHelper
  {
    /// <summary>
    /// Holds one symbolic access's path as kept in AssociatedIdents. Each element's Indices are
    /// debug-cache ref ids, not ref ids of any ident manager.
    /// </summary>
    private class InterfaceAssocicatedIdentInfo
    {
      private PathElement[] m_PathElement = null;

      public InterfaceAssocicatedIdentInfo()
      {
      }

      public PathElement[] PathElements
      {
        get { return m_PathElement; }
        set { m_PathElement = value; }
      }
    }

    #region Interface access xml element names

    /// <summary>
    /// Element name for symbolic accesses; ReadIdentXmlInternal chooses its branch by comparing
    /// reader.Name with this and xmlAbsoluteElement.
    /// </summary>
    public const string xmlSymbolicElement = "InterfaceAccessSymbolic";

    private const string xmlPathElement = "PathElement";
    private const string xmlIndexRefIds = "IndexRefIds";

    private const string xmlScope = "Scope";
    private const string xmlAccessModifier = "AccessModifier";
    private const string xmlName = "Name";

    /// <summary>
    /// Element name for absolute accesses, which are written as one element with attributes only.
    /// </summary>
    public const string xmlAbsoluteElement = "InterfaceEvtaLinbsolute";

    private const string xmlOffset = "Offset";
    private const string xmlParameterArea = "ParameterArea";
    private const string xmlSection = "Section";

    #endregion

    public InterfaceAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
      : base(identManager, identDepository, workingContext, debugBlockIdentCache)
    {
    }

    /// <summary>
    /// Joins the ids with commas, for example {3, 7, 12} gives "3,7,12". A null or empty array
    /// gives null, which makes the IndexRefIds element empty when written.
    /// </summary>
    private static string GetIndexRefIdsString(int[] indexRefIds)
    {
      StringBuilder returnValue = null;

      if (indexRefIds != null && indexRefIds.Length > 0)
      {
        returnValue = new StringBuilder();
        for (int i = 0; i < indexRefIds.Length; i++)
        {
          if (i != 0) returnValue.Append(",");
          returnValue.Append(indexRefIds[i].ToString());
        }
      }

      if (returnValue == null) return null;
      return returnValue.ToString();
    }

    /// <summary>
    /// Reverses GetIndexRefIdsString: "3,7,12" gives {3, 7, 12}, and null or "" gives null.
    /// int.Parse throws on any piece that is not an integer, such as the empty piece in "3,,7".
    /// </summary>
    private static int[] GetIndexRefIdsArray(string indexRefIdsString)
    {
      int[] returnValue = null;

      if (!string.IsNullOrEmpty(indexRefIdsString))
      {
        string[] splitted = indexRefIdsString.Split(',');
        returnValue = new int[splitted.Length];
        for (int i = 0; i < splitted.Length; i++)
        {
          returnValue[i] = int.Parse(splitted[i]);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Appends one path element named after the modifier's enum name, with no indices, to the end
    /// of the path; AccessModifier.None leaves it unchanged. For example, path [a, b] becomes [a,
    /// b, M]. A new array is assigned through ref, so the array passed in is left as it was.
    /// </summary>
    private void AddAccessModifierToPathElementArray(AccessModifier accessModifier, ref PathElement[] pathElement)
    {
      if (accessModifier != AccessModifier.None)
      {
        PathElement[] levelIdents = pathElement;
        PathElement[] levelIdentsNew = null;

        if (levelIdents == null || levelIdents.Length == 0)
        {
          levelIdentsNew = new PathElement[1];
          levelIdentsNew[0] = new PathElement(accessModifier.ToString(), null, DerefFlags.none);
        }
        else
        {
          levelIdentsNew = new PathElement[levelIdents.Length + 1];
          for (int levelIdentNo = 0; levelIdentNo < levelIdents.Length; levelIdentNo++)
          {
            levelIdentsNew[levelIdentNo] = levelIdents[levelIdentNo];
          }
          levelIdentsNew[levelIdentsNew.Length - 1] = new PathElement(accessModifier.ToString(), null, DerefFlags.none);
        }
        pathElement = levelIdentsNew;
      }
    }

    /// <summary>
    /// Tries IdentDepository first and keeps its result only if the type class matches and the type
    /// name matches ignoring case. Otherwise it releases the deposited reference and falls back to
    /// IdentFactory, which is given only offset, bit size and parameter area.
    /// </summary>
    private IInterfaceAccess CreateInterfaceAbsolute(uint absOffset, ISplSwType operandSoftwareType, uint bitsize, ParameterArea parameterArea, Section section, bool isByteBool)
    {
      IInterfaceAccess returnValue = IdentDepository.DepositInterfaceAccess(absOffset, operandSoftwareType, bitsize, parameterArea, section, isByteBool);

      if (returnValue == null || returnValue.Type.TypeClass != operandSoftwareType.TypeClass || string.Compare(operandSoftwareType.Name, returnValue.Type.Name, true, CultureInfo.InvariantCulture) != 0)
      {
        if (returnValue != null)
        {
          returnValue.DeleteReference();
          returnValue = null;
        }
        returnValue = IdentManager.IdentFactory.CreateInterfaceAccess(null, absOffset, bitsize, parameterArea);
      }

      return returnValue;
    }

    /// <summary>
    /// Absolute accesses are named from their offset in bits, split into byte and bit. For example,
    /// AbsOffset 19 gives "2.3", so the name is
    /// "InterfaceAccess_&lt;TypeClass&gt;_2.3_&lt;Section&gt;_&lt;Area&gt;_size:&lt;BitSize&gt;".
    /// Symbolic accesses use Display(), or Name when Display() is empty. Any ident that is not an
    /// IInterfaceAccess yields null.
    /// </summary>
    protected override string GetNameForIdent(IIdent ident)
    {
      string returnValue = null;

      if (ident is IInterfaceAccess)
      {
        IInterfaceAccess interfaceAccess = (IInterfaceAccess)ident;

        if(interfaceAccess.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0)
        {
          returnValue = string.Format("InterfaceAccess_{4}_{0}.{1}_{2}_{3}_size:{5}", (interfaceAccess.AbsOffset / 8).ToString(), (interfaceAccess.AbsOffset % 8).ToString(), interfaceAccess.Section.ToString(), interfaceAccess.AccessedArea.ToString(), interfaceAccess.Type.TypeClass.ToString(), interfaceAccess.BitSize.ToString());
        }
        else
        {
          returnValue = interfaceAccess.Display();
          if(string.IsNullOrEmpty(returnValue))
            returnValue = interfaceAccess.Name;
          returnValue = string.Format("InterfaceAccess_{0}", returnValue ?? string.Empty);
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Two accesses match field by field. Offsets are compared as AbsOffset + RelOffset, so 16 + 4
    /// matches 20 + 0. Id paths are compared only outside TEMP, after RemoveSectionIdFromIdPath.
    /// Access objects are compared only when both arrays are non-null.
    /// </summary>
    private bool HasSameContent(IInterfaceAccess interfaceAccess1, IInterfaceAccess interfaceAccess2)
    {
      if (interfaceAccess1 == null || interfaceAccess2 == null) return false;

      if (interfaceAccess1.BitSize != interfaceAccess2.BitSize)
        return false;

      if (!HasSameContentOperandSoftwareType(interfaceAccess1.Type, interfaceAccess2.Type))
        return false;

      if (interfaceAccess1.AccessedArea != interfaceAccess2.AccessedArea)
        return false;

      if (interfaceAccess1.Section != interfaceAccess2.Section)
        return false;

      if (interfaceAccess1.AbsOffset + interfaceAccess1.RelOffset != interfaceAccess2.AbsOffset + interfaceAccess2.RelOffset)
        return false;

      if (interfaceAccess1.IsByteBool != interfaceAccess2.IsByteBool)
        return false;

      if (interfaceAccess1.ParentSpecificStatement != interfaceAccess2.ParentSpecificStatement)
        return false;

      if (interfaceAccess1.Section != Section.TEMP && !IdentManagerStaticHelper.CompareArrayMembers(RemoveSectionIdFromIdPath(interfaceAccess1.IdPath), RemoveSectionIdFromIdPath(interfaceAccess2.IdPath)))
        return false;

      IAccessObject[] accessObjects1 = interfaceAccess1.AccessObjects;
      IAccessObject[] accessObjects2 = interfaceAccess2.AccessObjects;

      if (accessObjects1 != null && accessObjects2 != null)
      {
        if (accessObjects1.Length != accessObjects2.Length)
        {
          return false;
        }

        if (accessObjects1.Length != 0 && accessObjects2.Length != 0)
        {
          for (int i = 0; i < accessObjects1.Length; i++)
          {
            if (string.IsNullOrEmpty(accessObjects1[i].Name) ^ string.IsNullOrEmpty(accessObjects2[i].Name))
            {
              return false;
            }

            if (accessObjects1[i].Name.CompareTo(accessObjects2[i].Name) != 0)
            {
              return false;
            }

            if (accessObjects1[i].RefIdIndices == null ^ accessObjects2[i].RefIdIndices == null)
            {
              return false;
            }

            if (accessObjects1[i].RefIdIndices.Length != accessObjects2[i].RefIdIndices.Length)
            {
              return false;
            }

            // Index ref ids belong to different ident managers, so each side resolves its own and
            // the resulting idents are compared through DebugBlockIdentCache.IdentHasSameContent
            // rather than by ref id.
            for (int j = 0; j < accessObjects1[i].RefIdIndices.Length; j++)
            {
              IIdent ident1 = interfaceAccess1.IdentManager.Get(accessObjects1[i].RefIdIndices[j]);
              IIdent ident2 = interfaceAccess2.IdentManager.Get(accessObjects2[i].RefIdIndices[j]);

              if(!DebugBlockIdentCache.IdentHasSameContent(ident1, ident2)) return false;
            }
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Null or empty paths, and a null IdPath from MemberID, become an empty array, so
    /// CompareArrayMembers always gets two arrays.
    /// </summary>
    private uint[] RemoveSectionIdFromIdPath(uint[] idPath)
    {
      if (idPath == null)
        return new uint[0];

      if (idPath.Length == 0)
      {
        return new uint[0];
      }

      MemberID memberId = new MemberID(idPath, null, true);
      IEnumerable<uint> idPathRet = memberId.IdPath;
      if (idPathRet == null)
        return new uint[0];

      return idPathRet.ToArray<uint>();
    }

    /// <summary>
    /// Absolute accesses are written as one attribute-only element. Symbolic accesses take their
    /// path from the AssociatedIdents entry that CacheInterfaceAccess or ReadIdentXmlInternal
    /// registered under refId.
    /// </summary>
    private void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IInterfaceAccess interfaceAccess)
    {
      if (writer == null)
      {
        throw new ArgumentNullException("writer");
      }

      if (interfaceAccess == null)
      {
        throw new ArgumentNullException("interfaceAccess");
      }

      if (interfaceAccess.AccessObjects == null || interfaceAccess.AccessObjects.Length == 0)
      {
        writer.WriteStartElement(InterfaceAccessHelper.xmlAbsoluteElement);
        WriteIdentXmlRefId(writer, refId);

        WriteOperandAttributes(writer, interfaceAccess);

        WriteIdentName(writer, interfaceAccess);
        WriteSimaticStorageAttributes(writer, interfaceAccess);

        writer.WriteAttributeString(InterfaceAccessHelper.xmlOffset, interfaceAccess.AbsOffset.ToString());
        writer.WriteAttributeString(InterfaceAccessHelper.xmlParameterArea, interfaceAccess.AccessedArea.ToString());
        writer.WriteAttributeString(InterfaceAccessHelper.xmlSection, interfaceAccess.Section.ToString());

        writer.WriteEndElement();
      }
      else
      {
        // Every index ident of the path goes through CheckAssociatedIdentIsAlreadyWritten before
        // this access's own element is started. ReadIdentXmlInternal resolves index ref ids with
        // GetIdentFromRefId as soon as it reads this element.
        if (DebugBlockIdentCache.AssociatedIdents.ContainsKey(refId))
        {
          InterfaceAssocicatedIdentInfo pathElement = DebugBlockIdentCache.AssociatedIdents[refId] as InterfaceAssocicatedIdentInfo;
          if (pathElement != null && pathElement.PathElements != null)
          {
            if (pathElement.PathElements.Length != 0)
            {
              for (int pathElementNo = 0; pathElementNo < pathElement.PathElements.Length; pathElementNo++)
              {
                if (pathElement.PathElements[pathElementNo].Indices != null && pathElement.PathElements[pathElementNo].Indices.Length > 0)
                {
                  for (int indicesNo = 0; indicesNo < pathElement.PathElements[pathElementNo].Indices.Length; indicesNo++)
                  {
                    DebugBlockIdentCache.CheckAssociatedIdentIsAlreadyWritten(identsToWrite, writer, pathElement.PathElements[pathElementNo].Indices[indicesNo]);
                  }
                }
              }
            }
          }
        }

        // Scope and AccessModifier are written as enum names and parsed back with Enum.Parse; the
        // modifier is kept apart from the stored path.
        writer.WriteStartElement(InterfaceAccessHelper.xmlSymbolicElement);
        WriteIdentXmlRefId(writer, refId);

        WriteOperandAttributes(writer, interfaceAccess);

        writer.WriteAttributeString(InterfaceAccessHelper.xmlScope, interfaceAccess.Scope.ToString());
        writer.WriteAttributeString(InterfaceAccessHelper.xmlAccessModifier, interfaceAccess.AccessModifier.ToString());

        WriteIdentName(writer, interfaceAccess);
        WriteSimaticStorageAttributes(writer, interfaceAccess);

        if (DebugBlockIdentCache.AssociatedIdents.ContainsKey(refId))
        {
          InterfaceAssocicatedIdentInfo interfaceAssocicatedIdent = DebugBlockIdentCache.AssociatedIdents[refId] as InterfaceAssocicatedIdentInfo;

          // Each path element becomes a PathElement child with an encoded Name attribute and an
          // IndexRefIds child holding the comma-separated debug-cache ref ids.
          for (int pathElementNo = 0; pathElementNo < interfaceAssocicatedIdent.PathElements.Length; pathElementNo++)
          {
            writer.WriteStartElement(InterfaceAccessHelper.xmlPathElement);
            writer.WriteAttributeString(InterfaceAccessHelper.xmlName, Siemens.Welrator.PlcLanguages.XmlUtilities.XmlConvert.Instance.EncodeName(interfaceAssocicatedIdent.PathElements[pathElementNo].Element));
            string indexRefIdString = GetIndexRefIdsString(interfaceAssocicatedIdent.PathElements[pathElementNo].Indices);
            writer.WriteElementString(InterfaceAccessHelper.xmlIndexRefIds, indexRefIdString);
            writer.WriteEndElement();
          }
        }

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Rebuilds an access from the element at the reader's position and returns the ref id read
    /// from it. Any element name other than the two known ones throws NotImplementedException.
    /// </summary>
    private IInterfaceAccess ReadIdentXmlInternal(XmlReader reader, out int refId)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("reader");
      }

      IInterfaceAccess result = null;
      refId = 0;
      TypeClass operandTypeClass;
      string operandTypeName;
      int operandTypeChildTypeCount;
      OperandWidth operandOperandWidth;
      uint operandBitSize;

      if (reader.Name == InterfaceAccessHelper.xmlAbsoluteElement)
      {
        refId = ReadIdentXmlRefId(reader);

        ReadOperandAttributes(reader, out operandTypeClass, out operandTypeName, out operandTypeChildTypeCount, out operandOperandWidth, out operandBitSize);

        ReadSimaticStorageAttributes(reader, out bool simaticStorageIsByteBool);

        // Offset is a bit offset parsed as uint. Area and section come from enum names, and only
        // the section is parsed ignoring case.
        uint absOffset = uint.Parse(reader.GetAttribute(InterfaceAccessHelper.xmlOffset));
        ParameterArea accessedArea = (ParameterArea)Enum.Parse(typeof(ParameterArea), reader.GetAttribute(InterfaceAccessHelper.xmlParameterArea));
        Section section = (Section)Enum.Parse(typeof(Section), reader.GetAttribute(InterfaceAccessHelper.xmlSection), true);

        ReadIdentName(reader);

        // The operand type is recreated from the class, child-type count and name attributes, and
        // then CreateInterfaceAbsolute applies the same depository-or-factory choice as caching.
        ISplSwType operandType = SplTypes.GetCompatibilityWrapperFactory().CreateType(operandTypeClass, (uint)operandTypeChildTypeCount, operandTypeName);

        result = CreateInterfaceAbsolute(absOffset, operandType, operandBitSize, accessedArea, section, simaticStorageIsByteBool);
      }
      else if (reader.Name == InterfaceAccessHelper.xmlSymbolicElement)
      {
        refId = ReadIdentXmlRefId(reader);

        ReadOperandAttributes(reader, out operandTypeClass, out operandTypeName, out operandTypeChildTypeCount, out operandOperandWidth, out operandBitSize);

        ReadSimaticStorageAttributes(reader, out bool simaticStorageIsByteBool);

        OperandScope scope = (OperandScope)Enum.Parse(typeof(OperandScope), reader.GetAttribute(InterfaceAccessHelper.xmlScope));
        AccessModifier accessModifier = (AccessModifier)Enum.Parse(typeof(AccessModifier), reader.GetAttribute(InterfaceAccessHelper.xmlAccessModifier));

        ReadIdentName(reader);

        InterfaceAssocicatedIdentInfo interfaceAssocicatedIdent = new InterfaceAssocicatedIdentInfo();
        // A symbolic element must have PathElement children; a self-closing element throws
        // DebugBlockIdentCacheException.
        if (!reader.IsEmptyElement)
        {
          reader.Read();
          reader.MoveToContent();

          List<PathElement> newPathElements = new List<PathElement>();
          // Collects consecutive PathElement children and stops at the first node that is not a
          // PathElement start element. An empty IndexRefIds child leaves Indices null.
          while (reader.NodeType == XmlNodeType.Element && reader.Name == InterfaceAccessHelper.xmlPathElement)
          {
            PathElement pathElementToAdd = new PathElement();
            // Names were encoded with the XmlUtilities encoder on write and are decoded here with
            // System.Xml.XmlConvert.DecodeName.
            pathElementToAdd.Element = System.Xml.XmlConvert.DecodeName(reader.GetAttribute(InterfaceAccessHelper.xmlName));

            reader.Read();
            reader.MoveToContent();
            if (!reader.IsEmptyElement)
            {
              string indexRefIdString = reader.ReadElementString(InterfaceAccessHelper.xmlIndexRefIds);
              pathElementToAdd.Indices = GetIndexRefIdsArray(indexRefIdString);
            }
            else
            {
              pathElementToAdd.Indices = null;
            }

            newPathElements.Add(pathElementToAdd);

            reader.Read();
            reader.MoveToContent();
            reader.Read();
            reader.MoveToContent();
          }

          interfaceAssocicatedIdent.PathElements = newPathElements.ToArray();
        }
        else
        {
          throw new DebugBlockIdentCacheException("Missformed XML, there have to be PathElements child nodes!");
        }

        // Builds a second path for the factory in which each debug-cache index ref id is turned
        // into a ref id of this helper's IdentManager. The stored path keeps the cache ref ids, so
        // a later write puts out the same values.
        PathElement[] operandPath = new PathElement[interfaceAssocicatedIdent.PathElements.Length];

        for (int pathElementNo = 0; pathElementNo < interfaceAssocicatedIdent.PathElements.Length; pathElementNo++)
        {
          operandPath[pathElementNo] = new PathElement();
          operandPath[pathElementNo].Element = interfaceAssocicatedIdent.PathElements[pathElementNo].Element;
          if (interfaceAssocicatedIdent.PathElements[pathElementNo].Indices != null && interfaceAssocicatedIdent.PathElements[pathElementNo].Indices.Length != 0)
          {
            operandPath[pathElementNo].Indices = new int[interfaceAssocicatedIdent.PathElements[pathElementNo].Indices.Length];

            for (int indexNo = 0; indexNo < interfaceAssocicatedIdent.PathElements[pathElementNo].Indices.Length; indexNo++)
            {
              IIdent indexIdent = DebugBlockIdentCache.GetIdentFromRefId(interfaceAssocicatedIdent.PathElements[pathElementNo].Indices[indexNo]);
              // An index ident owned by another ident manager is copied into this one. This covers
              // constants, simple accesses, global accesses and TEMP interface accesses; any other
              // kind throws NotImplementedException.
              if (indexIdent.IdentManager != IdentManager)
              {
                if (indexIdent is IConstant)
                {
                  indexIdent = IdentManager.IdentFactory.CreateConstant(null, null, ((IConstant)indexIdent).ConstantValue, ((IConstant)indexIdent).FormatFlags);
                }
                else if (indexIdent is ISimpleAccess)
                {
                  ISimpleAccess simpleAccess = (ISimpleAccess)indexIdent;
                  indexIdent = IdentManager.IdentFactory.CreateSimpleAccess(null, simpleAccess.Range, simpleAccess.AbsOffset, simpleAccess.Type.TypeClass, simpleAccess.SimAccModifier, false);
                }
                else if (indexIdent is IGlobalAccess)
                {
                  IGlobalAccess globalAccess = (IGlobalAccess)indexIdent;
                  indexIdent = IdentManager.IdentFactory.CreateGlobalAccess(globalAccess.DBNumber, globalAccess.AbsOffset, globalAccess.BitSize, globalAccess.AccessedArea, globalAccess.Type.TypeClass, globalAccess.AccessModifier, globalAccess.IsByteBool);
                }
                else if (indexIdent is IInterfaceAccess && ((IInterfaceAccess)indexIdent).Section == Section.TEMP)
                {
                  IInterfaceAccess interfaceAccess = (IInterfaceAccess)indexIdent;
                  // The TEMP copy folds AbsOffset + RelOffset into one absolute offset, for
                  // example 16 + 4 becomes 20.
                  indexIdent = IdentManager.IdentFactory.CreateInterfaceAccess(null, interfaceAccess.AbsOffset + interfaceAccess.RelOffset, interfaceAccess.BitSize, interfaceAccess.AccessedArea);
                }
                else
                {
                  throw new NotImplementedException("Create ident manager ident is not implemented.");
                }
              }
              operandPath[pathElementNo].Indices[indexNo] = indexIdent.RefId;
            }
          }
        }

        // Registers the read path under the element's ref id so that writing this access again
        // finds the same entry.
        DebugBlockIdentCache.AssociatedIdents.Add(refId, interfaceAssocicatedIdent);

        // The modifier is appended only to the factory path, and the factory is then called with
        // AccessModifier.None so it is not applied twice.
        AddAccessModifierToPathElementArray(accessModifier, ref operandPath);

        result = IdentManager.IdentFactory.CreateStorageFromStructurePath(null, operandPath, scope, AccessModifier.None) as IInterfaceAccess;
      }
      else
      {
        throw new NotImplementedException();
      }

      // The base-class check compares the rebuilt ident's type class, operand width and bit size
      // with the attributes read, and throws on a mismatch.
      CompareOperandAttributesThrowExceptionOnError(result, operandTypeClass, operandOperandWidth, operandBitSize);

      return result;
    }

    /// <summary>
    /// Absolute accesses are copied through CreateInterfaceAbsolute and verified. Symbolic TEMP
    /// accesses first try an absolute copy at AbsOffset + RelOffset. Any other symbolic access, or
    /// a TEMP one whose absolute copy was dropped, is rebuilt from its access-object path and
    /// registered in AssociatedIdents.
    /// </summary>
    private IInterfaceAccess CacheInterfaceAccess(int refIdOfCachedIdent, IInterfaceAccess interfaceAccessToCache)
    {
      if (interfaceAccessToCache == null)
        throw new ArgumentNullException(nameof(interfaceAccessToCache));

      IInterfaceAccess returnValue = null;

      if (interfaceAccessToCache != null)
      {
        // Absolute case: the copy must match both in binary coding and by HasSameContent, or
        // caching throws.
        if (interfaceAccessToCache.AccessObjects == null || interfaceAccessToCache.AccessObjects.Length == 0)
        {
          returnValue = CreateInterfaceAbsolute(interfaceAccessToCache.AbsOffset, interfaceAccessToCache.Type, interfaceAccessToCache.BitSize, interfaceAccessToCache.AccessedArea, interfaceAccessToCache.Section, interfaceAccessToCache.IsByteBool);

          CompareBinaryCoding(interfaceAccessToCache, returnValue);
          if (!HasSameContent(interfaceAccessToCache, returnValue))
          {
            throw new DebugBlockIdentCacheException("Caching the IInterfaceAccess was not successfull.");
          }
        }
      }

      if (interfaceAccessToCache != null && interfaceAccessToCache.AccessObjects != null && interfaceAccessToCache.AccessObjects.Length != 0)
      {
        if (interfaceAccessToCache.Section == Section.TEMP)
        {
          returnValue = CreateInterfaceAbsolute(interfaceAccessToCache.AbsOffset + interfaceAccessToCache.RelOffset, interfaceAccessToCache.Type, interfaceAccessToCache.BitSize, interfaceAccessToCache.AccessedArea, interfaceAccessToCache.Section, interfaceAccessToCache.IsByteBool);
          // The absolute copy is kept only if it came from IdentDepository. A factory fallback
          // from CreateInterfaceAbsolute is released, and the access is then rebuilt from
          // its symbolic path below.
          if (returnValue != null && returnValue.IdentManager != IdentDepository)
          {
            returnValue.DeleteReference();
            returnValue = null;
          }
          else
          {
            // For a TEMP access kept as an absolute copy, only binary coding and operand type are
            // checked, because the copy has no access objects for HasSameContent to compare.
            CompareBinaryCoding(interfaceAccessToCache, returnValue);

            if (!HasSameContentOperandSoftwareType(interfaceAccessToCache.Type, returnValue.Type))
            {
              throw new DebugBlockIdentCacheException("Caching the IInterfaceAccess was not successfull.");
            }
          }
        }

        // Builds two paths side by side. The stored path gets debug-cache ref ids from
        // GetRefIdForIdent, and the factory path keeps the source's own RefIdIndices.
        if (returnValue == null)
        {
          PathElement[] operandPath = null;

          InterfaceAssocicatedIdentInfo associatedIdents = new InterfaceAssocicatedIdentInfo();

          operandPath = new PathElement[interfaceAccessToCache.AccessObjects.Length];
          associatedIdents.PathElements = new PathElement[interfaceAccessToCache.AccessObjects.Length];

          for (int pathElementNo = 0; pathElementNo < operandPath.Length; pathElementNo++)
          {
            int[] indices = null;
            if(interfaceAccessToCache.AccessObjects[pathElementNo].RefIdIndices.Length != 0)
            {
              indices = new int[interfaceAccessToCache.AccessObjects[pathElementNo].RefIdIndices.Length];
              for (int indexNo = 0; indexNo < indices.Length; indexNo++)
              {
                // Each index ref id is resolved in the source ident's manager, and an id that
                // resolves to nothing throws.
                IIdent ident = interfaceAccessToCache.IdentManager.Get(interfaceAccessToCache.AccessObjects[pathElementNo].RefIdIndices[indexNo]);
                if (ident == null)
                {
                  throw new DebugBlockIdentCacheException("Index ident not found!");
                }
                indices[indexNo] = DebugBlockIdentCache.GetRefIdForIdent(ident);
              }
            }

            associatedIdents.PathElements[pathElementNo] = new PathElement(interfaceAccessToCache.AccessObjects[pathElementNo].Name, indices, DerefFlags.none);
            operandPath[pathElementNo] = new PathElement(interfaceAccessToCache.AccessObjects[pathElementNo].Name, interfaceAccessToCache.AccessObjects[pathElementNo].RefIdIndices, DerefFlags.none);
          }

          // As on reading, the modifier goes only into the factory path, and the factory gets
          // AccessModifier.None.
          AddAccessModifierToPathElementArray(interfaceAccessToCache.AccessModifier, ref operandPath);

          returnValue = (IInterfaceAccess)IdentManager.IdentFactory.CreateStorageFromStructurePath(null, operandPath, interfaceAccessToCache.Scope, AccessModifier.None);

          // The entry is keyed by refIdOfCachedIdent, the same ref id WriteIdentXml later looks
          // up.
          DebugBlockIdentCache.AssociatedIdents.Add(refIdOfCachedIdent, associatedIdents);

          // The rebuilt access must match the source by HasSameContent, including its index
          // idents, or caching throws.
          if (!HasSameContent(interfaceAccessToCache, returnValue))
          {
            throw new DebugBlockIdentCacheException("Caching the IInterfaceAccess was not successfull.");
          }
        }
      }

      return returnValue;
    }

    /// <summary>
    /// The direct cast throws InvalidCastException for a non-null ident that is not an
    /// IInterfaceAccess. A null ident passes the cast and is rejected by CacheInterfaceAccess with
    /// ArgumentNullException.
    /// </summary>
    public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
    {
      return CacheInterfaceAccess(refIdOfCachedIdent, (IInterfaceAccess)identToCache);
    }

    /// <summary>
    /// A null ident passes the cast and makes the result false; an ident of another kind throws
    /// InvalidCastException.
    /// </summary>
    public bool HasSameContent(IIdent ident1, IIdent ident2)
    {
      return HasSameContent((IInterfaceAccess)ident1, (IInterfaceAccess)ident2);
    }

    /// <summary>
    /// The cast here throws InvalidCastException for a non-null ident that is not an
    /// IInterfaceAccess; a null ident reaches the internal overload and throws
    /// ArgumentNullException.
    /// </summary>
    public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
    {
      WriteIdentXml(identsToWrite, writer, refId, (IInterfaceAccess)ident);
    }

    /// <summary>
    /// The reader must be positioned on an absolute or symbolic element; the returned ident belongs
    /// to this helper's IdentDepository or IdentManager.
    /// </summary>
    public IIdent ReadIdentXml(XmlReader reader, out int refId)
    {
      return ReadIdentXmlInternal(reader, out refId);
    }
  }
}
