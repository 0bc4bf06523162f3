using System.Collections.Generic;
using System.Drawing;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI
{
  /// <summary>
  /// Adpater for FOB icon. Depends on the FobSubtypeAdapter
  /// </summary>
  internal class FobSubtypeIconAdapter : IconToBlockAdapterBase
  {
    #region constructor
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="relatedBlockAdapter">see IconToBlockAdapterBase.</param>
    /// <param name="name">see IconToBlockAdapterBase.</param>
    /// <param name="iconService">see IconToBlockAdapterBase.</param>
    /// <param name="iconSize">see IconToBlockAdapterBase.</param>
    internal FobSubtypeIconAdapter(IPropertyAdapter relatedBlockAdapter, string name, IIconService iconService, Size iconSize)
      : base(relatedBlockAdapter, name, iconService, iconSize)
    {
    }
    #endregion

    #region IPropertyAdapter implementation
    /// <summary>
    /// Dependend on the FobSubtypeAdapter.FobIsAvailable
    /// </summary>
    public override bool Browsable
    {
      get
      {
        object relatedAdapter = GetRelaitedAdapter;
        // The icon is shown only while a related adapter exists and reports an available FOB.
        if ((null != relatedAdapter) && (((FobSubtypeAdapter)relatedAdapter).FobIsAvailable()))
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Set the property values according to the internal icons..
    /// </summary>
    public override object PropertyValue
    {
      get
      {
        // A new dictionary and new bitmaps are built on every read of the property.
        System.Collections.Generic.Dictionary<Siemens.Automation.Basics.DataBinding.PropertyValueKeys, object> retVal = new System.Collections.Generic.Dictionary<Siemens.Automation.Basics.DataBinding.PropertyValueKeys, object>();
        // create an image resource
        Siemens.Automation.Basics.ImageResource imgRes = new Siemens.Automation.Basics.ImageResource(Global.ICO_Fob);
        // get the bitmap
        System.Drawing.Bitmap icon = imgRes.Bitmap(this.IconSize);
        // generate a grayscale image
        System.Drawing.Bitmap iconGrayscale = this.GetIconService.GrayScale(imgRes).Bitmap(this.IconSize);
        // create the return value
        retVal.Add(Siemens.Automation.Basics.DataBinding.PropertyValueKeys.SelectedImage, icon);
        // Selected, unselected and correct states share the same bitmap; only the wrong state uses
        // the grayscale version.
        retVal.Add(Siemens.Automation.Basics.DataBinding.PropertyValueKeys.UnselectedImage, icon);
        retVal.Add(Siemens.Automation.Basics.DataBinding.PropertyValueKeys.CorrectImage, icon);
        retVal.Add(Siemens.Automation.Basics.DataBinding.PropertyValueKeys.WrongImage, iconGrayscale);
        return retVal;
      }
      set
      {
        base.PropertyValue = value;
      }
    }
    #endregion
  }
}
