using System;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.UI.Resources;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.UI.Controls;
using SR = Siemens.Welrator.Safety.UI.Resources.Global;

namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// Collects common static functions that are used by RuntimegroupView and PlusRuntimegroupView.
	/// </summary>
	internal static class RtgViewController
	{
    #region control/values converter methods

    /// <summary>
    /// gets the int value of given string
    /// </summary>
    /// <param name="txtVal">string to convert</param>
    /// <param name="defaultReturn">default return value</param>
    /// <returns>parsed string value as int</returns>
    internal static int GetIntValFromGuiCntrl(string txtVal, int defaultReturn)
    {
      int returnVal;
      // An empty, non-numeric or out-of-range text falls back to the default; for example "abc" or
      // "99999999999" gives defaultReturn.
      if (String.IsNullOrEmpty(txtVal) || !int.TryParse(txtVal, out returnVal))
      {
        return defaultReturn;
      }
      return returnVal;
    }

    /// <summary>
    /// sets a value to a numeric updown
    /// </summary>
    /// <param name="control">the updown control to set</param>
    /// <param name="currentValue">the value that should be set</param>
    internal static void SetIntToNumeric(NumericUpDown control, int currentValue)
    {
      // A value outside Minimum..Maximum is ignored and the control keeps its previous value
      // rather than being clamped.
      if ((decimal)currentValue >= control.Minimum && (decimal)currentValue <= control.Maximum)
      {
        control.Value = (decimal)currentValue;
        // The text is set too so the displayed string matches the new value at once.
        control.Text = currentValue.ToString();
      }
    }

    /// <summary>
    /// gets blocktype from combobox
    /// </summary>
    /// <param name="selectedIndex">index of combobox that was selected by the user</param>
    /// <returns>blockClass fc / fb depending on selected item index</returns>
    internal static BlockClass GetMainSafetyBlockType(int selectedIndex)
    {
      switch (selectedIndex)
      {
        // FC selected
        case 0:
          return BlockClass.FC;
        // FB selected
        case 1:
        // Any index other than 0, including -1 for no selection, is treated as FB.
        default:
          return BlockClass.FB;
      }
    }

    /// <summary>
    /// Convert the string to a BlockClass member if possile. Otherwise the specified default value is returned.
    /// </summary>
    /// <param name="blockTypeString">The string to convert.</param>
    /// <param name="defaultBlockType">The default block type to use if blockTypeString could not be converted.</param>
    /// <returns></returns>
    public static BlockClass BlockTypeParse(string blockTypeString, BlockClass defaultBlockType)
    {
      // IsDefined is case sensitive and throws on a null string, so the ignore-case flag of Parse
      // only applies to names already matching exactly.
      if (Enum.IsDefined(typeof(BlockClass), blockTypeString))
      {
        return (BlockClass)Enum.Parse(typeof(BlockClass), blockTypeString, true);
      }

      return defaultBlockType;
    }
    /// <summary>
    /// gets the item index of combobox depending on blocktype
    /// </summary>
    /// <param name="blockType">block type of block</param>
    /// <returns>item index</returns>
    internal static int GetMainSafetyItemIndex(BlockClass blockType)
    {
      switch (blockType)
      {
        case BlockClass.FC:
          return 0;
        case BlockClass.FB:
          return 1;
        default:
          // Block types other than FC and FB map to the FB entry, index 1.
          return 1;
      }
    }

    /// <summary>
    /// gets the item index of combobox depending on blocktype
    /// </summary>
    /// <param name="blockType">block type of block</param>
    /// <returns>item index</returns>
    internal static int GetCallerItemIndex(BlockClass blockType)
    {
      switch (blockType)
      {
        case BlockClass.FC:
          return 0;
        case BlockClass.FB:
          return 1;
        case BlockClass.FBD:
          return 2;
        default:
          // Any type other than FC and FB maps to the last entry, index 2, the same as FBD.
          return 2;
      }
    }

    /// <summary>
    /// return the block bitmap of given blocktype
    /// </summary>
    /// <param name="blockType">blocktype to return the image for</param>
    /// <returns>a bitmap for the block</returns>
    internal static Bitmap BlockTypeToBitamp(BlockClass blockType)
    {
      switch (blockType)
      {
        case BlockClass.FC:
           return SR.ICO_FCMainSafety.ToBitmap();
        case BlockClass.FBD:
           return SR.ICO_Fob.ToBitmap();
        case BlockClass.FB:
        default:
           break;
      }
      // FB and every unknown block type get the FB main safety icon.
      return SR.ICO_FBMainSafety.ToBitmap();
    }

    /// <summary>
    /// checks if the combobox has a selected index that is marked with an iblock
    /// </summary>
    /// <param name="cmbBox">combobox to check</param>
    /// <returns>true when there is an item with an iblock</returns>
    internal static bool ExistsSelectedItemWithIBlock(ComboBox cmbBox)
    {
      // cast the xxxx<IBlock> object to the given type.
      ComboBoxItem<IBlock> compartmentItem = cmbBox.SelectedItem as ComboBoxItem<IBlock>;

      // no combobox item was found -> no valid value
      return (null != compartmentItem) && (null != compartmentItem.Object);
    }

    /// <summary>
    /// checks if the first combobox item has the "create new block" identifier
    /// </summary>
    /// <param name="cmbBox">combobox to check</param>
    /// <returns>true if first index is empty</returns>
    internal static bool IsFirstItemWithIBlock(ComboBox cmbBox)
    {
      // item count > 0
      if (cmbBox.Items.Count > 0)
      {
        // cast the xxxx<IBlock> object to the given type.
        ComboBoxItem<IBlock> compartmentItem = cmbBox.Items[0] as ComboBoxItem<IBlock>;

        // no combobox item was found -> no valid value
        return (null != compartmentItem) && (null == compartmentItem.Object);
      }
      // An empty list has no placeholder entry.
      return false;
    }
    /// <summary>
    /// gets the text of comboboxitem if there is an item or gets the text of combobox otherwise
    /// </summary>
    /// <param name="cmbBox">combobox that should be checked</param>
    /// <returns>text caption value</returns>
    internal static string GetTextFromCombobox(ComboBox cmbBox)
    {
      // cast the xxxx<IBlock> object to the given type.
      ComboBoxItem<IBlock> compartmentItem = cmbBox.SelectedItem as ComboBoxItem<IBlock>;
      if (null == compartmentItem)
      {
        // With no block item selected, the typed text of the combobox is returned, so a name
        // entered by the user is still read.
        return cmbBox.Text;
      }
      return compartmentItem.Caption.ToString();
    }
    /// <summary>
    /// checks if the combobox has selected an item and that item is not empty
    /// </summary>
    /// <param name="cmbBox">combobox that should be checked</param>
    /// <returns>true if combobox has item selected and item is not empty</returns>
    internal static bool HasComboboxSelectedValidItems(ComboBox cmbBox)
    {
      // An item whose string form is empty counts as no selection.
      if ((null != cmbBox.SelectedItem) && (!String.IsNullOrEmpty(cmbBox.SelectedItem.ToString())))
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// gets the iblock of combobox item
    /// </summary>
    /// <param name="cmbBox">combobox to check</param>
    /// <returns>the iblock instance saved in the combobox item or null</returns>
    internal static IBlock GetBlockFromCombobox(ComboBox cmbBox)
    {
      // cast the xxxx<IBlock> object to the given type.
      ComboBoxItem<IBlock> compartmentItem = cmbBox.SelectedItem as ComboBoxItem<IBlock>;

      // no combobox item was found -> return empty block
      return (null != compartmentItem) ? compartmentItem.Object : null;
    }

    /// <summary>
    /// gets an extended name string that represents the block
    /// </summary>
    /// <param name="genericBrowser">generic browser instance</param>
    /// <param name="block">block to get the extended name from</param>
    /// <returns>multilanguage string with the extended name</returns>
    internal static MultiLanguageString BlockToExtendedName(IGenericBrowser genericBrowser, IBlock block)
    {
      // no block given -> return empty ml string
      if (null == block)
      {
        // A missing block yields an empty string so callers can show it without a null check.
        return new MultiLanguageString(String.Empty);
      }
      // return the extended name of the block
      return ((IBrowsable)block.CoreObject).ExtendedNameValue(genericBrowser);
    }


    /// <summary>
    /// gets the block name
    /// </summary>
    /// <param name="block">block to get the name from</param>
    /// <returns>the block name or String.empty</returns>
    internal static string GetBlockName(IBlock block)
    {
      // Both a null block and a block with a null name give an empty string.
      return (null != block ? block.Name : null) ?? String.Empty;
    }

		/// <summary>
		/// Action:  Get a string representation of the TimeUnit enum.
		/// </summary>
		/// <param name="timeResolution">The time resolution/time unit enum member.</param>
		/// <returns>The resulting string with, which is part of the built up extended name string.</returns>
		internal static string GetTimeUnitString(TimeUnit timeResolution)
		{
			// text found?
			switch (timeResolution)
			{
				case TimeUnit.MicroSeconds:
					return new MultiLanguageString("UnitMicrosecond", typeof (PlusRuntimegroupView)).ToString();
				case TimeUnit.MilliSeconds:
					return new MultiLanguageString("UnitMillisecond", typeof (PlusRuntimegroupView)).ToString();
			}
			// Only microseconds and milliseconds have a text; any other unit throws.
			throw new ArgumentException(String.Format("Invalid time unit {0}", timeResolution));
		}
#endregion
	}
}
