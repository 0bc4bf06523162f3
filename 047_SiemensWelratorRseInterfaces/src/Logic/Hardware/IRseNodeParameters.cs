/*
 * Node parameters exposing only an ObjectId string.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    public interface IRSENodeParameters
    {
        String ObjectId { get; }
    }
}
