/*
 * Named type entry from IFLGBoxInternal.GetTypes, carrying an auto mode flag.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    public interface IFLGType
    {
        String Name { get; }
        String Type { get; }
        Boolean IsAutoMode { get; }
    }
}
