/*
 * Event data holding one boolean, IsDo, which only the constructor sets and the getter reads.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Infrastructure.Internal;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public class ProfileChangedEventArgs : EventArgs
  {
    private bool m_IsDo;

    public bool IsDo
    {
      get
      {
        return this.m_IsDo;
      }
    }

    public ProfileChangedEventArgs(bool isDo)
    {
      this.m_IsDo = isDo;
    }
  }
}
