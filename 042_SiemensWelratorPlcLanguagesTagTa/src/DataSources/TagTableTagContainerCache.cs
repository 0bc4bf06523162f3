using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Fingerprints.BusinessIntegration;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
  /// <summary>
  ///   This tag container cache handles tag tables, UDT's, DB's and Instance DBs.
  /// </summary>
  /// <remarks>
  ///   <para> The primary response is the conversion of the <see cref="ICoreObject" /> instances into the <see
  ///     cref="ITagFingerprintData" /> or <see cref="IUserConstantFingerprintData" /> instances.</para>
  /// </remarks>
  internal class TagTableTagContainerCache : ITagTableTagContainerCache, IDisposable
  {
    private ICoreObjectCollection m_TagsCollection;
    private readonly Func<IAddressDescriptor, byte[]> m_NormalizedTagAddressFunc;
    private readonly bool m_IsClassicTarget;
    private ITagFingerprintData[] m_CachedEAMTZTags;
    private IUserConstantFingerprintData[] m_CachedUserConstants;

    /// <summary>
    ///   This is the constructor for the <see cref="TagTableTagContainerCache" />, which can be used for tag tables and UDT's.
    /// </summary>
    /// <param name="tagTableCoreObject"> Required: This is the core object of an object, which contains a tag collection:
    /// </param>
    /// <param name="tagAddressToNormalizedValueConverterFunc"> Required: This is the converter function for normalizing the tag address </param>
    /// <param name="isClassicTarget"> Required: Must be set to TRUE, if the current runtime is S7-300 / S7-400 </param>
    public TagTableTagContainerCache(
      ICoreObject tagTableCoreObject,
      Func<IAddressDescriptor, byte[]> tagAddressToNormalizedValueConverterFunc,
      bool isClassicTarget)
    {
      m_TagsCollection = tagTableCoreObject.GetLinkedObjects(TagTableData.Content.Id);
      m_NormalizedTagAddressFunc = tagAddressToNormalizedValueConverterFunc;
      m_IsClassicTarget = isClassicTarget;
    }

    #region Implementation of ITagTableTagContainerCache

    /// <summary>
    /// The first access fills the array, and every later access returns that same array.
    /// </summary>
    IEnumerable<ITagFingerprintData> ITagTableTagContainerCache.EAMTZTags
      => m_CachedEAMTZTags
         ?? CreateEAMTZTagsCache();

    IEnumerable<IUserConstantFingerprintData> ITagTableTagContainerCache.UserConstantTags
      => m_CachedUserConstants
         ?? CreateUserConstantsCache();

    /// <summary>
    /// Disposing twice is harmless, because the collection is cleared after it is disposed. After
    /// disposal, the only caches still usable are the ones already built; building a new one needs
    /// the collection.
    /// </summary>
    void IDisposable.Dispose()
    {
      if (m_TagsCollection != null)
      {
        m_TagsCollection.Dispose();
        m_TagsCollection = null;
      }
    }

    #endregion Implementation of ITagTableTagContainerCache

    /// <summary>
    ///   Creates the cache for standard tag tables / structured types
    /// </summary>
    /// <returns><see cref="IEnumerable{T}" /> of <see cref="ITagFingerprintData " /> instances</returns>
    private IEnumerable<ITagFingerprintData> CreateEAMTZTagsCache()
    {
      // This is never reached from the EAMTZTags property, which only calls here when the cache is
      // null; it keeps direct calls from rebuilding the array.
      if (m_CachedEAMTZTags != null)
        return m_CachedEAMTZTags;

      IEnumerable<TagFingerprintDataFromCoreObject> virtualCache =
        m_TagsCollection.Cast<ICoreObject>()
          .Where(x => x.IsTypeOf(typeof(EAMTZTagData)))
          .Select(TagFingerprintDataFromCoreObjectCreatorFunc);

      // The wrappers are copied into cached instances and materialized once, so later enumerations
      // neither walk the core objects again nor see later changes to the collection.
      m_CachedEAMTZTags = virtualCache.Select(x => new CachedTagFingerprintData(x)).ToArray();
      return m_CachedEAMTZTags;
    }

    private TagFingerprintDataFromCoreObject TagFingerprintDataFromCoreObjectCreatorFunc(
      ICoreObject tagCoreObject) => new TagFingerprintDataFromCoreObject(
      GetTagBLFromCoreObject(tagCoreObject),
      m_NormalizedTagAddressFunc,
      m_IsClassicTarget
    );

    /// <summary>
    ///   Creates a cache for constant type tag tables (shared datablock, instance datablock)
    /// </summary>
    /// <returns><see cref="IEnumerable{T}" /> of <see cref="IUserConstantFingerprintData " /> instances</returns>
    private IEnumerable<IUserConstantFingerprintData> CreateUserConstantsCache()
    {
      // Only objects of type WelratorConstantTagData are considered; other linked objects in the
      // same collection are ignored.
      IEnumerable<ConstantFingerprintDataFromCoreObject> virtualCache =
        m_TagsCollection.Cast<ICoreObject>()
          .Where(x => x.IsTypeOf(typeof(WelratorConstantTagData)))
          .Select(x => new ConstantFingerprintDataFromCoreObject(GetTagBLFromCoreObject(x)))
          .Where(x => !x.IsSystemConstant);

      // The query above is lazy, so nothing is enumerated when the cache already exists.
      if (m_CachedUserConstants == null)
        m_CachedUserConstants = virtualCache.Select(x => new CachedUserConstantsFingerprintData(x)).ToArray();

      return m_CachedUserConstants;
    }

    /// <summary>
    ///   Worker method for retrieving a tag interface from an core object
    /// </summary>
    /// <param name="coreObject"> Required: an instance of <see cref="ICoreObject" /> (tag) </param>
    /// <returns> an instance of <see cref="IBLTag" /> </returns>
    /// <exception cref="ArgumentException">
    /// <paramref
    ///     name="coreObject" />
    /// </exception>
    private static IBLTag GetTagBLFromCoreObject(ICoreObject coreObject)
    {
      // If the core object already implements the tag interface, it is used directly; otherwise it
      // is requested as a service, and a missing service raises an ArgumentException.
      if (coreObject is IBLTag bl_tag)
        return bl_tag;

      IServiceProvider serviceProvider = coreObject as IServiceProvider;
      // A core object that is not an IServiceProvider makes this line throw a
      // NullReferenceException, not the ArgumentException below.
      bl_tag = (IBLTag)serviceProvider!.GetService(typeof(IBLTag));

      return bl_tag == null
        ? throw new ArgumentException("Failed to retrieve the IBLTag interface from object: " + GetExceptionDescription(coreObject),
          "coreObject")
        : bl_tag;
    }

    /// <summary>
    ///   Worker method for retrieving a more detailed description of an core object
    /// </summary>
    /// <param name="coreObject"> Required: the core object </param>
    /// <returns> an instance of <see cref="string" /> </returns>
    private static string GetExceptionDescription(ICoreObject coreObject)
    {
      // The text names the type and the Id, so a failing tag can be found in the exception
      // message.
      System.Text.StringBuilder sb = new();
      _ = sb.AppendLine("Type: " + coreObject.GetType().FullName);
      _ = sb.AppendLine("ObjectID: " + coreObject.Id);
      return sb.ToString();
    }

    /// <summary>
    ///   Base class for the fingerprint data accesses.
    /// </summary>
    internal abstract class FingerprintDataFromTagCoreObjectBase : IDataValid
    {
      #region Implementation of IDataValid

      bool IDataValid.IsValid
      {
        get
        {
          if (m_BLTag is not IBLRootTag root)
            return true;

          // Only the bits above the low byte count as errors: a state of 0x0000_00FF is still
          // valid, while 0x0000_0100 is not. Tags that are not root tags are always reported as
          // valid.
          return ((long)root.RetrieveErrorState() & ~0xFFL) == 0L;
        }
      }

      #endregion Implementation of IDataValid

      /// <summary>
      ///   base constructor for <see cref="FingerprintDataFromTagCoreObjectBase" />
      /// </summary>
      /// <param name="tagBL"> Required: an instance of <see cref="IBLTag" />(tag) </param>
      /// <exception cref="ArgumentNullException">
      ///   <paramref name="tagBL" />
      /// </exception>
      public FingerprintDataFromTagCoreObjectBase(IBLTag tagBL)
      {
        if (tagBL == null)
          throw new ArgumentNullException(nameof(tagBL), "The parameter must not be NULL!");
        m_BLTag = tagBL;
      }

      /// <summary>
      ///   The tag instance of this object
      /// </summary>
      protected IBLTag Tag => m_BLTag;

      private readonly IBLTag m_BLTag;
    }

    /// <summary>
    ///   Tag fingerprint wrapper class for <see cref="IUserConstantFingerprintData" />
    /// </summary>
    private sealed class ConstantFingerprintDataFromCoreObject : FingerprintDataFromTagCoreObjectBase, IUserConstantFingerprintData
    {
      /// <summary>
      ///   Constructor for <see cref="ConstantFingerprintDataFromCoreObject" />
      /// </summary>
      /// <param name="tagBL"> an instance of <see cref="IBLTag" />(tag) </param>
      public ConstantFingerprintDataFromCoreObject(IBLTag tagBL) : base(tagBL) { }

      #region Implementation of IUserConstantFingerprintData

      ICoreTextDataAccess IUserConstantFingerprintData.Comment => Tag.CommentObject;

      /// <summary>
      /// The name of the resolved data type wins; the stored type name is used only when the type
      /// cannot be resolved.
      /// </summary>
      string IUserConstantFingerprintData.DataType => Tag.DataType is { } dataType ? dataType.Name : Tag.DataTypeName;

      string IUserConstantFingerprintData.Name => Tag.Name;

      string IUserConstantFingerprintData.Value => GetTagValue(Tag);

      #endregion Implementation of IUserConstantFingerprintData

      /// <summary>
      ///   This property determines if a tag is a <b>System Constant</b>
      /// </summary>
      public bool IsSystemConstant => Tag.IsSystemDefined;

      private static string GetTagValue(IBLTag tag)
      {
        string tagValue = tag.Value;
        return tagValue;
      }
    }

    /// <summary>
    ///   Tag fingerprint wrapper class for <see cref="ITagFingerprintData" />
    /// </summary>
    private sealed class TagFingerprintDataFromCoreObject : FingerprintDataFromTagCoreObjectBase, ITagFingerprintData
    {
      /// <summary>
      ///   Constructor for <see cref="TagFingerprintDataFromCoreObject" />
      /// </summary>
      /// <param name="tagBL"> Required: an instance of <see cref="IBLTag" />(tag) </param>
      /// <param name="tagAddressToNormalizedValueConverterFunc"> Required: the converter function for normalizing the tag address </param>
      /// <param name="isClassicTarget"> Required: Must be TRUE if the current target runtime is S7-300/400 </param>
      public TagFingerprintDataFromCoreObject(
        IBLTag tagBL,
        Func<IAddressDescriptor, byte[]> tagAddressToNormalizedValueConverterFunc,
        bool isClassicTarget) : base(tagBL)
      {
        m_NormalizedTagAddressFunc = tagAddressToNormalizedValueConverterFunc;
        m_IsClassicTarget = isClassicTarget;
      }

      #region Implementation of ITagFingerprintData

      ICoreTextDataAccess ITagFingerprintData.Comment
      {
        get
        {
          CoreTextAttribute comment = Tag.CommentObject;
          // An empty (null) comment text is reported as null, so tags with and without an empty
          // comment object look the same.
          return comment is { IsNull: false }
            ? comment
            : (ICoreTextDataAccess)null;
        }
      }

      /// <summary>
      /// When the data type cannot be resolved, only its name is known, so no version part is
      /// passed.
      /// </summary>
      DataTypeDescription ITagFingerprintData.DataType => Tag.DataType != null
        ? DataTypeDescription.From(Tag.DataType)
        : new DataTypeDescription(Tag.DataTypeName, null);

      bool ITagFingerprintData.HmiReadOnly => Tag.HmiReadOnly;

      bool ITagFingerprintData.HmiVisible => Tag.HmiVisible;

      bool ITagFingerprintData.HmiAccessible => Tag.HmiStructureTypeRelevant;

      string ITagFingerprintData.Name => Tag.Name;

      byte[] ITagFingerprintData.Address => EncodeTagAddress();

      byte[] ITagFingerprintData.RidLidPathIdentifier => EncodeRIDLIDPath();

      #endregion Implementation of ITagFingerprintData

      /// <summary>
      ///   Worker method for encoding the tag address with the converter.
      /// </summary>
      /// <returns> an instance of <see cref="byte" />[] or NULL. </returns>
      private byte[] EncodeTagAddress()
      {
        IAddressDescriptor addrDescriptor = Tag.LogicalAddressDescriptor;
        // Without an address descriptor, the UTF-8 bytes of the logical address string stand in,
        // so the address still takes part in the fingerprint even without the converter.
        return addrDescriptor == null
          ? System.Text.Encoding.UTF8.GetBytes(Tag.LogicalAddress)
          : m_NormalizedTagAddressFunc.Invoke(addrDescriptor);
      }

      /// <summary>
      /// The four zero bytes of an unsigned 0; they mark a missing RID or LID.
      /// </summary>
      private static readonly byte[] s_RIDLIDPathForInvalidRuntimeIdentifier = BitConverter.GetBytes((uint)0);

      /// <summary>
      ///   Worker method for encoding the RID/LID path of the tag
      /// </summary>
      /// <returns> an instance of <see cref="byte" />[] </returns>
      private byte[] EncodeRIDLIDPath()
      {
        // Classic targets and tags without a valid runtime identifier get only the four zero
        // bytes, not the twelve-byte RID/LID/CRC path, so their fingerprint does not depend on
        // runtime identifiers.
        if (m_IsClassicTarget || !Tag.RuntimeIdentifierIsValid)
          return s_RIDLIDPathForInvalidRuntimeIdentifier;
        // Every fragment is forced into little-endian order, so the same identifiers give the same
        // bytes, and the same fingerprint, whatever the byte order of the host.
        bool isLittleEndian = BitConverter.IsLittleEndian;
        byte[] fragmentRID = BitConverter.GetBytes(Tag.RuntimeIdentifier);
        if (!isLittleEndian)
          fragmentRID = fragmentRID.Reverse().ToArray();
        byte[] fragmentLIDCRC = BitConverter.GetBytes(Tag.LocalIdentifierCrc);
        if (!isLittleEndian)
          fragmentLIDCRC = fragmentLIDCRC.Reverse().ToArray();
        // With an invalid local identifier, the four zero bytes stand in the middle, so the result
        // is still RID, then four bytes, then CRC.
        if (!Tag.LocalIdentifierIsValid)
          return CombineFragments(fragmentRID, s_RIDLIDPathForInvalidRuntimeIdentifier, fragmentLIDCRC);
        uint[] localIdentifierPath = Tag.LocalIdentifierPath;
        // Only a local identifier path of exactly one element is encoded; any other length,
        // including zero, throws.
        switch (localIdentifierPath.Length)
        {
          case 1:
            byte[] fragmentLID = BitConverter.GetBytes(localIdentifierPath[0]);
            if (!isLittleEndian)
              fragmentLID = fragmentLID.Reverse().ToArray();
            return CombineFragments(fragmentRID, fragmentLID, fragmentLIDCRC);
          default:
            throw new NotImplementedException();
        }
      }

      /// <summary>
      ///   Utility method for combining tree byte[] fragments
      /// </summary>
      /// <param name="fragmentRID"> Required: the first fragment </param>
      /// <param name="fragmentLID"> Required: the second fragment </param>
      /// <param name="fragmentLIDCRC"> Required: the third fragment </param>
      /// <returns> the combined byte[] </returns>
      private static byte[] CombineFragments(byte[] fragmentRID, byte[] fragmentLID, byte[] fragmentLIDCRC)
      {
        // Example: three 4-byte fragments give a 12-byte array, with RID at offset 0, LID at 4 and
        // the CRC at 8.
        byte[] encodedRIDLIDPath = new byte[fragmentRID.Length + fragmentLID.Length + fragmentLIDCRC.Length];
        fragmentRID.CopyTo(encodedRIDLIDPath, 0);
        fragmentLID.CopyTo(encodedRIDLIDPath, fragmentRID.Length);
        fragmentLIDCRC.CopyTo(encodedRIDLIDPath, fragmentRID.Length + fragmentLID.Length);
        return encodedRIDLIDPath;
      }

      private readonly Func<IAddressDescriptor, byte[]> m_NormalizedTagAddressFunc;
      private readonly bool m_IsClassicTarget;
    }
  }
}
