using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    /// <summary>
    /// Dummy attribute
    /// </summary>
    public class HmiEditor : Attribute
    {
    }
}
