/*
 * Writes current-format content to a stream at a given printing level and returns success.
 */
using System.IO;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
    interface ILogContentCurrent
    {
        bool Log(StreamWriter stream, uint printingLevel);
    }
}
