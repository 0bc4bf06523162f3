using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
  /// <summary>
  /// This class has collection of pre-defined selectors which can be 
  /// used for filtering out unwanted UI tag elements. 
  /// </summary>
  public static class StaticTagSelectors
  {

    /// <summary>
    /// Built on first access and cached, so every caller gets the same instance afterwards.
    /// </summary>
    private static MemberSelector singleTagSelector;

    /// <summary>
    /// Returns a predefined selector that filters out the first level 
    /// array elements of the tag tree.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The selector removes array elements from the UI tag tree (that includes 
    /// both array element attributes and array element child tags). Because of this filter, 
    /// only the array itself will be visible in the UI tag tree.
    /// </p>
    /// </remarks>
    static public MemberSelector SingleTagSelector
    {
      get
      {
        if (singleTagSelector == null)
        {
          // The flag mask and value pair is the only difference between this selector and the
          // other flag-based selectors.
          singleTagSelector = new MemberSelector(new TagFlagFilter(15, 0),
                                              null);
        }

        return singleTagSelector;
      }
    }

    private static MemberSelector noArrayTagsSelector;

    /// <summary>
    /// Returns a predefined selector that filters out array elements and tags 
    /// that have an element child tag of the tag tree.
    /// </summary>
    /// <remarks>
    /// <p>
    /// This selector is useful when we want to remove array handling 
    /// from the runtime.
    /// </p>
    /// <p>
    /// The primary purpose of this filter is to suppress the 
    /// array of structures, which cannot be handled in the ITP interface.
    /// </p>
    /// </remarks>
    static public MemberSelector NoArrayTagsSelector
    {
      get
      {
        if (noArrayTagsSelector == null)
        {
          noArrayTagsSelector = new MemberSelector(new TagFlagFilter(5, 0),
                                                   null);
        }

        return noArrayTagsSelector;
      }
    }

    private static MemberSelector proToolTagSelector;

    /// <summary>
    /// Returns a predefined selector that filters out array-of-structures.
    /// </summary>
    /// <remarks>
    /// <p>
    /// The primary purpose of this filter is to suppress the 
    /// array of structures, which cannot be handled in the ITP interface.
    /// </p>
    /// </remarks>
    static public MemberSelector ProToolTagSelector
    {
      get
      {
        if (proToolTagSelector == null)
        {
          proToolTagSelector = new MemberSelector(new ProToolTagFilter(), null);
        }

        return proToolTagSelector;
      }
    }

    private static MemberSelector flatTagSelector;

    /// <summary>
    /// Returns a predefined selector that filters out all arrays and constructs
    /// a flat tag structure.
    /// </summary>
    /// <remarks>
    /// <p>
    /// This selector is useful when we want to remove all array handling 
    /// from the runtime.
    /// </p>
    /// </remarks>
    static public MemberSelector FlatTagSelector
    {
      get
      {
        if (flatTagSelector == null)
        {
          flatTagSelector = new MemberSelector(new TagFlagFilter(12, 0),
                                               null);
        }

        return flatTagSelector;
      }
    }

  }

  /// <summary>
  /// Unlike the flag-based selectors, this filter decides on ArrayCount and IsArray of the tag
  /// itself.
  /// </summary>
  class ProToolTagFilter : IMemberSelectorFilter
  {

    IHmiObjectMemberSelector memberSelector;

    //
    // internal constructor.
    //
    internal ProToolTagFilter()
    {
    }


    #region IMemberSelectorFilter Members

    /// <summary>
    /// The clone starts without a MemberSelector; the owner is expected to assign it again.
    /// </summary>
    public object Clone()
    {
      return new ProToolTagFilter();
    }

    public IHmiObjectMemberSelector MemberSelector
    {
      get
      {
        return memberSelector;
      }
      set
      {
        memberSelector = value;
      }
    }

    public bool MatchesFilter(IHmiObject hmiObject)
    {
      bool result = false;

      // Objects whose base object is not an IHmiTag fall through and are rejected.
      IHmiTag tag = hmiObject.BaseHmiObject as IHmiTag;
      if (tag != null)
      {
        // Only tags match. A count of 1 always matches, a count above 1 matches only when IsArray
        // is set, and a count of 0 or below never matches. Keep GetFilterAsString in step with
        // this expression.
        result = ((1 == tag.ArrayCount) || ((1 < tag.ArrayCount) && tag.IsArray));
      }

      return result;
    }

    public string GetFilterAsString()
    {
      // Text form of MatchesFilter; it must describe the same condition, or the string and object
      // filters will disagree.
      return "(ArrayCount=1 OR (ArrayCount>1 AND IsArray=1))";
    }

    #endregion
  }

  /// <summary>
  /// Utility class relating to finding and freeing unique device specific numbers for
  /// dynamic tags.
  /// </summary>
  public class UniqueNumber
  {

    /// <summary>
    /// Creates a unique number for an field of a HmiObject.
    /// </summary>
    /// 
    /// <param name="hmiObject">
    /// Any HmiObject for which you wish to create a unique number.
    /// </param>
    /// 
    /// <param name="propertyName">
    /// Name of the property of the HmiObject which should be unique.
    /// </param>
    /// 
    /// <param name="minimumNumber">
    /// Minimum number to attempt to use. The number is searched in a range up to 100.
    /// </param>
    /// 
    /// <returns>
    /// Returns the unique number for the field and device as understood by the Database. Returns <c> Int32.MaxValue </c> if
    /// unable to create a unique number.
    /// </returns>
    /// 
    /// <exception cref="System.ArgumentNullException">
    /// Parameter <c>hmiObject</c> and <c>propertyName</c> cannot be null.
    /// </exception>
    /// 
    public static int FindDeviceSpecificUniqueNumber(IHmiObject hmiObject, string propertyName, int minimumNumber)
    {
      if (hmiObject == null)
      {
        throw new ArgumentNullException("hmiObject");
      }

      // An empty name is rejected the same way as null and reports ArgumentNullException.
      if (propertyName == null || string.Empty == propertyName)
      {
        throw new ArgumentNullException("propertyName");
      }

      // Int32.MaxValue is the failure result; it stays unless the database hands back a value.
      int uniqueNumber = Int32.MaxValue;

      // Without a context, or without the name service or manager host below, the failure value is
      // returned.
      if (hmiObject != null && hmiObject.Context != null)
      {
        //
        // Take the database from the hmiObject (so we know which database to ask for a unique number).
        //
        Database.IDatabaseNameService databaseNameService = ((Project.IContextSupport)hmiObject.Context.Project).DatabaseNameService;

        //
        // Manager host is important for finding the folders on the device.
        //
        IManagerHost managerHost = hmiObject.Context.GetService(typeof(IManagerHost)) as IManagerHost;

        if (databaseNameService != null && managerHost != null)
        {

          //
          // Get the folders from which the database should pick a unique number from.
          //
          ArrayList objectFolders = HmiObject.GetObjectFoldersOnDevice(managerHost, hmiObject.HmiType, hmiObject, true);

          // With no device folders found, the search falls back to the object's own folder. This
          // needs a non-null Parent.
          if (objectFolders == null)
          {
            objectFolders = new ArrayList();

            //
            // Assuming that folders on the device are checked for unique numbers, 
            // we now add the current folder because each test of uniqueness is an existence test.  If the unique number
            // exists in the device's folder, then we can't use it for the current folder.
            objectFolders.Add(hmiObject.Parent.Id);
          }

          // A non-null but empty list from the lookup skips the request, and the result stays
          // Int32.MaxValue.
          if (0 < objectFolders.Count)
          {
            // The search starts at minimumNumber and stays within the bound of 100 passed here. A
            // fresh enumerator is handed over for the single pass.
            object uniqueValue =
                databaseNameService.CreateHmiProperty(hmiObject.HmiType, propertyName, minimumNumber, 1,
                    100,
                    objectFolders.GetEnumerator());

            if (uniqueValue != null)
            {
              // Convert.ToInt32 throws OverflowException if the returned value lies outside the
              // int range.
              uniqueNumber = Convert.ToInt32(uniqueValue);
            }
          }
        }
      }

      return uniqueNumber;
    }

    /// <summary>
    /// Frees a unique number for a property of the HmiObject.
    /// </summary>
    /// <param name="hmiObject">
    /// Any HmiObject whose DEVICE you wish to check. The propertyName must be valid for the <c> hmiObject</c> parameter.
    /// </param>
    /// <param name="propertyName">
    /// Name of a property of a HmiObject.
    /// </param>
    /// <param name="valueToFree">
    /// Unique value of the HmiObject's property. The value is freed in the folder of the hmiObject
    /// and in the folders of the device that hold objects of this type.
    /// </param>
    /// <returns>
    /// True on success, false otherwise.
    /// </returns>
    /// <exception cref="System.ArgumentNullException">
    /// Parameter <c>hmiObject</c> and <c>propertyName</c> cannot be null.
    /// </exception>
    public static bool FreeDeviceSpecificUniqueNumber(IHmiObject hmiObject, string propertyName, int valueToFree)
    {
      if (hmiObject == null)
      {
        throw new ArgumentNullException("hmiObject");
      }

      if (propertyName == null || string.Empty == propertyName)
      {
        throw new ArgumentNullException("propertyName");
      }

      bool result = false;

      // Without a context, or without the name service or manager host, nothing is freed and false
      // is returned.
      if (hmiObject != null && hmiObject.Context != null)
      {
        //
        // Take the database from the hmiObject (so we know which database to free a unique number from).
        //
        Database.IDatabaseNameService databaseNameService = ((Project.IContextSupport)hmiObject.Context.Project).DatabaseNameService;

        //
        // Manager host is important for finding the folders on the device.
        //
        IManagerHost managerHost = hmiObject.Context.GetService(typeof(IManagerHost)) as IManagerHost;

        if ((databaseNameService != null) && (managerHost != null))
        {
          //
          // Get the folders from which the database should free the unique number from.
          //
          ArrayList objectFolders = HmiObject.GetObjectFoldersOnDevice(managerHost, hmiObject.HmiType, hmiObject, true);

          if (objectFolders == null)
          {
            objectFolders = new ArrayList();
          }

          // Parent must be non-null here, whether or not device folders were found.
          Guid hmiObjectParentId = hmiObject.Parent.Id;

          // Any existing entry for the parent folder is removed first, so it appears only once
          // after the insert below.
          int hmiObjectParentIndex = objectFolders.IndexOf(hmiObjectParentId);

          if (0 <= hmiObjectParentIndex)
          {
            objectFolders.RemoveAt(hmiObjectParentIndex);
          }

          // The object's own folder is always checked first, and the list is never empty at this
          // point.
          objectFolders.Insert(0, hmiObjectParentId);

          // Freeing is attempted only when the value exists in at least one of the folders.
          // Otherwise the result stays false.
          if (0 < databaseNameService.ExistHmiProperty(hmiObject.HmiType, propertyName, (long)valueToFree,
              objectFolders.GetEnumerator()))
          {
            // A new enumerator is needed because the existence check has already consumed the
            // previous one.
            result = databaseNameService.FreeHmiProperty(hmiObject.HmiType, propertyName, (long)valueToFree,
                     objectFolders.GetEnumerator());
          }
        }
      }

      return result;
    }
  }

  /// <summary>
  /// Interface to use with UdtHelper.CopyUdtWithTypeDefinition method.
  /// </summary>
  public interface INonReusabeHelper
  {

    /// <summary>
    /// Informs the implementer of this interface (host) to create a unique object
    /// based on the oldHandle.
    /// </summary>
    /// <param name="oldHandle">Type definition object's old handle.</param>
    /// <param name="newHandle">newly created address/comment object's handle.</param>
    /// <returns>HmiObjectHandle for created object.</returns>
    HmiObjectHandle CreateUniqueObject(HmiObjectHandle oldHandle, HmiObjectHandle newHandle);
  }
}
