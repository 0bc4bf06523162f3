/*
 * Defines a class holding only a parameterless constructor with an empty body.
 */
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
    public class ProTransResources
    {
        public ProTransResources()
        {
        }
    }
}
