/*
 * Wraps a text browsable for the comment of one variable table line and ties it to the table
 * storage and line storage it belongs to. Through GetService it offers itself as
 * IPropertyContainer: names in the ICoreText namespace are passed on to the container of the
 * wrapped text browsable, while "ReferenceName" is served by an adapter that is made on first
 * request and then cached. GetRelatedObjects answers "Parent" with the table's core object and
 * "Category" with the line's comment category, each subject to the filter. CompareTo orders
 * comments by table, then by line UId, then by the wrapped browsable's text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
  /// <summary>
  /// Browsable to represent the comment line of the VariableTable line
  /// </summary>
  internal class CommentBrowsable : CustomTextBrowsableBase, IPropertyContainer,
    IComparable<IBrowsable>, ICommentBrowsable
  {
    public event EventHandler ObjectChanged;

    private const string CoreTextCategoryName =
      "Siemens.Automation.ObjectFrame.ICoreText.Category";

    private const string CoreTextName = "Siemens.Automation.ObjectFrame.ICoreText";

    /// <summary>
    /// Adapter cache keyed by the adapter's PropertyName, and only
    /// CreateReferenceNamePropertyAdapter adds entries to it.
    /// </summary>
    private Dictionary<string, IPropertyAdapter> PropertyAdapter
    {
      get;
      set;
    }

    public IVarTableStorage VarTableStorage
    {
      get;
      private set;
    }

    public IVarLineStorage VarLineStorage
    {
      get;
      private set;
    }

    /// <summary>
    /// The fallback browsable goes to the base class, and the two storages are kept for CompareTo
    /// and GetRelatedObjects.
    /// </summary>
    public CommentBrowsable(IBrowsable fallbackBrowsable, IVarTableStorage tableStorage, IVarLineStorage varLineStorage) 
      : base(fallbackBrowsable)
		{
      VarTableStorage = tableStorage;
      VarLineStorage = varLineStorage;

			PropertyAdapter = new Dictionary<string, IPropertyAdapter>();
		}

    /// <summary>
    /// Returning this for IPropertyContainer makes the indexer below the source of properties for
    /// callers, and every other service type goes to the base implementation.
    /// </summary>
    protected override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyContainer))
        return this;

      return base.GetService(serviceType);
    }

    #region IPropertyContainer

    public IPropertyAdapter this[string name]
    {
      get
      {
        if (name == null)
          throw new ArgumentNullException("name");

        // ICoreText
        if (string.Equals(name, CoreTextCategoryName, StringComparison.InvariantCultureIgnoreCase))
        {
          // This branch adds case-insensitive matching for the category name only, and the lookup
          // is handed to the container taken from the wrapped text browsable.
          var propertyManager = GetServiceFromBaseTextBrowsable<IPropertyContainer>();
          return propertyManager[name];
        }

        // The category name also begins with this prefix, so an exact-case category name would
        // reach the same delegation here even without the branch above.
        if (name.StartsWith(CoreTextName))
        {
          var propertyManager = GetServiceFromBaseTextBrowsable<IPropertyContainer>();
          return propertyManager[name];
        }

        IPropertyAdapter result;
        // On a miss, "ReferenceName" creates an adapter and caches it, so a second request returns
        // the same instance, while any other name yields null each time and nothing is stored.
        if (PropertyAdapter.TryGetValue(name, out result) == false)
        {
          result = CreatePropertyAdapter(name);
        }

        return result;
      }
    }

    /// <summary>
    /// A new list is built on each call, so a caller that changes it leaves later results
    /// unchanged.
    /// </summary>
    public IList<string> Properties
    {
			get
			{
				return new List<string>
				{
					CoreTextCategoryName,
					"ReferenceName",
          CoreTextName
        };
			}
		}

		#endregion

    #region Helper functions

    private void FireObjectChangedEvent()
    {
      if (ObjectChanged != null)
        ObjectChanged(this, new EventArgs());
    }

    #endregion 

    #region IComparable<CommentBrowsable> implementation

    /// <summary>
    /// Null or any browsable that is not a CommentBrowsable gives 1, so comments sort after such
    /// objects.
    /// </summary>
    public int CompareTo(IBrowsable other)
    {
      var otherCb = other as CommentBrowsable;
      
      if (otherCb == null)
        return 1;

      // Comments of different tables are ordered by their tables.
      if (VarTableStorage.CompareTo(otherCb.VarTableStorage) != 0)
        return VarTableStorage.CompareTo(otherCb.VarTableStorage);

      // UIds are compared as ordinal strings, not as numbers: UId 10 sorts before UId 9 because
      // "1" is less than "9".
      int ret = string.Compare(VarLineStorage.UId.ToString(), otherCb.VarLineStorage.UId.ToString(), StringComparison.Ordinal);
      if (ret != 0)
        return ret;

      // The last tie-break compares the wrapped browsables' text case-insensitively.
      ret = string.Compare(BaseBrowsable.ToString(), otherCb.BaseBrowsable.ToString(), StringComparison.InvariantCultureIgnoreCase);
      return ret;
    }

    #endregion

    #region override methods from CustomTextBrowsable

    /// <summary>
    /// Relation names other than "Parent" and "Category" are ignored, and a name that appears twice
    /// adds its object twice: {"Parent","Parent"} gives two entries.
    /// </summary>
    protected override IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
      IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
    {
      if (relationNames == null)
        throw new ArgumentNullException("relationNames");

      IList<IBrowsable> retVal = new List<IBrowsable>();

      foreach (var relationName in relationNames)
      {
        if (relationName == "Parent")
        {
          // The table's core object is cast to IBrowsable both for the filter test and for the
          // result.
          if (filter == null || filter.MatchesFilter((IBrowsable)VarTableStorage.CoreObject))
          {
            retVal.Add((IBrowsable)VarTableStorage.CoreObject);
          }
        }
        else if (relationName == "Category")
        {
          // get DLC property category
          var dlcObj = VarLineStorage.GetCommentCategory() as IBrowsable;
          // A null category, or one that is not an IBrowsable, adds nothing.
          if (dlcObj != null)
          {
            if (filter == null || filter.MatchesFilter(dlcObj))
            {
              retVal.Add(dlcObj);
            }
          }
        }
      }

      return new BrowsableCollection(retVal.ToArray(), sorter, filter, collectionBehavior);
    }

    /// <summary>
		/// Creates a property adapter of the given name
		/// </summary>
		/// <param name="name">The name of the property adapter</param>
		private IPropertyAdapter CreatePropertyAdapter(string name)
		{
			IPropertyAdapter propertyAdapter = null;

			// The comparison is ordinal and case-sensitive, so "referencename" gets no adapter.
			if (string.Equals(name, "ReferenceName"))
			{
				propertyAdapter = CreateReferenceNamePropertyAdapter();
			}

			return propertyAdapter;
		}

		/// <summary>
		/// Creates a reference name attribute interpretation
		/// </summary>
		/// <returns>The attribute interpretation</returns>
		private IPropertyAdapter CreateReferenceNamePropertyAdapter()
		{
			var propertyAdapter = new CommentReferenceNamePropertyAdapter(this);
			// The adapter is stored under its own PropertyName, which is the key the indexer looks
			// up on later requests.
			PropertyAdapter.Add(propertyAdapter.PropertyName, propertyAdapter);
			return propertyAdapter;
		}

    #endregion
  }
}
