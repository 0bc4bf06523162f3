/*
 * Composite of protection elements: AddProtectionElement adds a child, Children lists them, and
 * GetProtectionElementsOfType filters by type; Init and Protect take no arguments.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

internal interface IProtectionElement
{
    IEnumerable<IProtectionElement> Children { get; }
    void Init();
    void Protect();
    void AddProtectionElement(IProtectionElement protectionElement);
    IEnumerable<T> GetProtectionElementsOfType<T>() where T : IProtectionElement;
}
