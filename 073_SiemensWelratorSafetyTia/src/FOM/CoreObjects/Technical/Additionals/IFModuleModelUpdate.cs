/*
 * Declares updating a module from Hwcn, either entirely or one named attribute at a time, with
 * events before and after a module change.
 */
using Siemens.Automation.ObjectFrame.Core;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IFModuleModelUpdate
    {
        void UpdateFromHwcn();

        event EventHandler ModuleChanged;
        event EventHandler BeforeModuleChanged;

        void UpdateAttributeFromHwcn(string attribute);
    }
}
