/*
 * Declares the grid view base contract and the modes in which views are opened.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
    public interface IGridViewBase
    {
        HmiObjectHandle BaseHandle { get; set; }

        HmiObjectHandle SelectedHandle { get; set; }

        string GetViewName();

        void DoInitialize(IContext context, HmiObjectHandle parentFolder, Type hmiType, ISnapIn snapin, IHmiObjectMemberSelector memberSelector);

        /// <summary>
        /// Dispose and Disposed match Component's public members, so a Component subclass can
        /// satisfy them with the members it inherits.
        /// </summary>
        void Dispose();

        event EventHandler Disposed;
    }

    public enum ViewOpenMode
    {
        Invalid = 0,
        SingleView = 1,
        OneViewPerObject = 2,
        OneViewPerFolder = 3,
        /// <summary>
        /// BothAllowed through Singleton take 4 to 7, and Invalid is zero.
        /// </summary>
        BothAllowed,
        OneViewPerObjectType,
        ShowReadOnly,
        Singleton
    }
}
