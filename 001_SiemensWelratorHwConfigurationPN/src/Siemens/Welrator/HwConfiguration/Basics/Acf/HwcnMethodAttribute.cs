/*
 * Declares a method that an ACF offers: its name, kind, parameters, version, return type, access
 * and scopes, held read-only as the constructor gets them. The attribute may be applied more than
 * once to the same element, one instance per declared method.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class HwcnMethodAttribute : Attribute
    {
        public HwcnMethodAttribute(string name, HwcnMethodType methodType, string[] parameterNames, Type[] parameterTypes,
            HwcnDirections[] parameterDirections, int version, Type returnType, HwcnMethodAccessTypes accessType,
            string[] scopes, string description)
        {
            Name = name;
            MethodType = methodType;
            // The parameter name, type and direction arrays are stored as passed, without copying
            // and with no check that their lengths agree.
            ParameterNames = parameterNames;
            ParameterTypes = parameterTypes;
            ParameterDirections = parameterDirections;
            Version = version;
            ReturnType = returnType;
            AccessType = accessType;
            Scopes = scopes;
            Description = description;
        }

        public string Name { get; }
        public HwcnMethodType MethodType { get; }
        public string[] ParameterNames { get; }
        public Type[] ParameterTypes { get; }
        public HwcnDirections[] ParameterDirections { get; }
        public int Version { get; }
        public Type ReturnType { get; }
        public HwcnMethodAccessTypes AccessType { get; }
        public string[] Scopes { get; }
        public string Description { get; }
    }
}
