/*
 * Supplies intellisense support objects for the block editor. The factory builds on DlcBase and
 * creates a new BlockEditorIntellisenseSupport on each call. Each support is tied either to a
 * block or to a controller target and carries the factory's WorkingContext. Both factory methods
 * reject null with ArgumentNullException.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Model.Attributes;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Toolbox.Tia.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
  #region class BlockEditorIntellisenseSupport

  internal class BlockEditorIntellisenseSupport : LanguageIntellisenseSupport
  {
    public BlockEditorIntellisenseSupport() : base(false, false)
    {
    }

    #region IIntellisenseSupport Members

    /// <summary>
    /// The clone receives only ReferenceBlock and KindOfSearch; WorkingContext and ControllerTarget
    /// are not copied onto it.
    /// </summary>
    public override IIntellisenseSupport Clone()
    {
      var support = new BlockEditorIntellisenseSupport();
      support.ReferenceBlock = ReferenceBlock;
      support.KindOfSearch = KindOfSearch;

      return support;
    }

    #endregion
  }

  #endregion


  #region class IntellisenseSupportFactory

  public class IntellisenseSupportFactory : DlcBase, IIntellisenseSupportFactory
  {
    #region IIntellisenseSupportFactory Members

    /// <summary>
    /// Explicit interface implementation, so it is reachable only through
    /// IIntellisenseSupportFactory; ControllerTarget is not set on the returned support.
    /// </summary>
    IIntellisenseSupport IIntellisenseSupportFactory.CreateIntellisenseSupportForBlock(ICoreObject block)
    {
      if (block == null)
        throw new ArgumentNullException("block");

      return new BlockEditorIntellisenseSupport
      {
        WorkingContext = WorkingContext,
        ReferenceBlock = block
      };
    }

    /// <summary>
    /// Counterpart of the block method: here ReferenceBlock is left unset and only the controller
    /// target and working context are assigned.
    /// </summary>
    IIntellisenseSupport IIntellisenseSupportFactory.CreateIntellisenseSupportForControllerTarget(ICoreObject controllerTarget)
    {
      if (controllerTarget == null)
        throw new ArgumentNullException("controllerTarget");

      return new BlockEditorIntellisenseSupport
      {
        WorkingContext = WorkingContext,
        ControllerTarget = controllerTarget
      };
    }

    #endregion
  }

  #endregion
}
