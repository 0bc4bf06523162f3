/*
 * Pairs a name with a signed 64-bit value; the class only stores both and computes nothing.
 */
using System;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    public class MultiinstanceSignature : IMultiinstanceSignature
    {
        public string Name { get; set; }
        public Int64 Value { get; set; }
    }
}
