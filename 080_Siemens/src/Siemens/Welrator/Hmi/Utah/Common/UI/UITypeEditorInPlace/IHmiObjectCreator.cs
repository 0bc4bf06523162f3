/*
 * Defines one factory method that builds an object of a requested type under a parent handle,
 * seeded with key-value initial data and editing context.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// Creates hmi objects for in-place editors
    /// </summary>
    public interface IHmiObjectCreator
    {
        IHmiObject Create(Type typeToCreate, HmiObjectHandle parentHandle, Hashtable initData, IHmiObjectCreator customCreator, string propertyName, IPropertyAccess selectedObject, string filter);
    }
}
