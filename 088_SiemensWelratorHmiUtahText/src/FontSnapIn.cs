/*
 * Registers the font snap-in for the text font list type. It owns the font toolbar and a resource
 * manager, both held in static fields that the combo boxes read. DoPostAttach creates both,
 * DoCommand forwards commands to the toolbar, and on a final detach DoPreDetach disposes the
 * toolbar, releases the resource set, disposes the resource manager and clears each field.
 */
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Text;

[UtahSnapIn]
[UtahLocalAttribute]
public class FontSnapIn : SnapInBase
{
    #region Fields

    /// <summary>
    /// Static and shared by every instance, and used by FontFamilyComboBox to refresh the toolbar.
    /// It is null before attach and after the final detach.
    /// </summary>
    internal static UtahFontToolBar utahFontToolbar;
    /// <summary>
    /// Null outside the attached period; the combo boxes then use fixed English help text.
    /// </summary>
    internal static SafeResourceManager safeResourceManager;

    #endregion

    #region Actions

    protected override void DoSetTypeResponsibility()
    {
        SnapInHost.Add(TypeResolver.TextFontList, this);
    }

    protected override void DoCreateResources()
    {
        ResourceManager.CreateResource(Context, this);
    }

    protected override bool DoCommand(object sender, CommandArgs args)
    {
        bool retval = false;

        // Without a toolbar the command is reported as not handled.
        if (utahFontToolbar != null)
            retval = utahFontToolbar.OnCommand(sender, args);

        return retval;
    }

    protected override void DoPostAttach()
    {
        safeResourceManager = new SafeResourceManager(GetType());
        utahFontToolbar = new UtahFontToolBar(Context, ResourceManager, GetType());
    }

    protected override PreDetachResult DoPreDetach(bool canCloseQuery)
    {
        // On a close query (true) nothing is released and only the base result is returned.
        if (!canCloseQuery)
        {
            try
            {
                if (utahFontToolbar != null)
                {
                    utahFontToolbar.Dispose();
                    utahFontToolbar = null;
                }

                if (ResourceManager != null)
                {
                    IResourceSet resourceSet = ResourceManager.GetResourceSet(GetType()) as IResourceSet;
                    if (resourceSet != null)
                        resourceSet.ReleaseAll();
                }

                if (safeResourceManager != null)
                {
                    safeResourceManager.Dispose();
                    safeResourceManager = null;
                }
            }
            catch (SystemException ex)
            {
                // An exception stops the remaining cleanup steps, but the base detach still runs.
                FontSnapInDebug.LogException(this, ex);
            }
        }

        return base.DoPreDetach(canCloseQuery);
    }

    public override bool IsVisible(Type hmiType, VisibleCases requestedCase)
    {
        try
        {
            // Never offered in context menus.
            if (requestedCase == VisibleCases.ShowContextMenu)
                return false;

            return base.IsVisible(hmiType, requestedCase);
        }
        catch (SystemException ex)
        {
            FontSnapInDebug.LogException(this, ex);
        }

        // Reached only after an exception, so a failure hides the snap-in.
        return false;
    }
    #endregion
}
