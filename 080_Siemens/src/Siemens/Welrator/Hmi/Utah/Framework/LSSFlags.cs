/*
 * Bit flags for startup state, so both set gives 3.
 */
using System;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
    [Flags]
    public enum LSSFlags :int
    {
        None=0,
        HasBeenStartedBefore=1,
        HasCreatedDefaultObjects=2
    }
}
