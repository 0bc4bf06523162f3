/*
 * A marker attribute with no members, allowed on any target and repeatable.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Services.BusinessLogic
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class MethodProviderAttribute : Attribute
    {
    }
}
