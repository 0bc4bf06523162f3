/*
 * Bit flags that combine with |. None is zero, and each other member is a distinct power of two.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;

[Flags]
internal enum NotifyTypeFlag : int
{
    None = 0,
    Exception = 1,
    InfoBox = 2,
    Question = 4
}
