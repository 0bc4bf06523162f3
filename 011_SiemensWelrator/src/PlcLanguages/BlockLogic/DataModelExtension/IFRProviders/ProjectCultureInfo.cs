/*
 * Wraps the culture manager obtained from a core context so a project's used cultures can be
 * queried and new ones registered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Toolbox;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
  /// <summary>
  /// Cofapsluation of the project culture information in a helper object.
  /// </summary>
  internal sealed class ProjectCultureInfo
  {
    private readonly ICultureManager m_CultureManager;

    #region construction
    internal ProjectCultureInfo( ICoreContext context )
    {
      if (context == null )
        throw new System.ArgumentNullException( "context" );

      // The manager may come back null; the constructor accepts that, and the members below then
      // either return false or throw NotSupportedException.
      m_CultureManager = CommentUtilities.GetCultureManager( context );
    }
    #endregion

    /// <summary>
    /// Returns true when the culture is already used, or when it counts as used after
    /// AddUsedCulture, checked by querying again; returns false without a manager or when the add
    /// did not take effect.
    /// </summary>
    internal bool TryAddOrCheckCulture(System.Globalization.CultureInfo cultInfo)
    {
      if (m_CultureManager == null )
      {
        return false;
      }
      else
      {
        if ( m_CultureManager.IsUsedCulture( cultInfo ) )
        {
          return true;
        }
        else
        {
          m_CultureManager.AddUsedCulture( cultInfo );
          return m_CultureManager.IsUsedCulture( cultInfo );
        }
      }

    }

    /// <summary>
    /// Both properties ask the manager on every call, so they reflect cultures added through
    /// TryAddOrCheckCulture.
    /// </summary>
    internal System.Globalization.CultureInfo ActiveCulture
    {
      get
      {
        if ( m_CultureManager == null )
          throw new System.NotSupportedException("The culture-manager is not available!");

        return m_CultureManager.EditingCulture;
      }
    }

    internal IList<System.Globalization.CultureInfo> ProjectCultures
    {
      get
      {
        if ( m_CultureManager == null )
          throw new System.NotSupportedException( "The culture-manager is not available!" );

        return m_CultureManager.GetUsedCultures();
      }
    }


  }
}
