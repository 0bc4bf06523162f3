/*
 * Bit flags for drawing an axis; FW_AXIS_TOP shares bit 256 with FW_AXIS_LEFT and FW_AXIS_BOTTOM
 * shares bit 512 with FW_AXIS_RIGHT, so a test for one also matches its pair.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    [Flags]
    internal enum AxisStyle
    {
        None,
        FW_AXIS_DISPLAY = 1,
        FW_AXIS_TEXT = 2,
        FW_AXIS_INVERSE = 4,
        FW_AXIS_POINT = 16,
        FW_AXIS_VALUE = 32,
        FW_AXIS_TIME = 64,
        FW_AXIS_POINT_WITH_VALUE = 128,
        FW_AXIS_LEFT = 256,
        FW_AXIS_RIGHT = 512,
        FW_AXIS_TOP = 256,
        FW_AXIS_BOTTOM = 512
    }
}
