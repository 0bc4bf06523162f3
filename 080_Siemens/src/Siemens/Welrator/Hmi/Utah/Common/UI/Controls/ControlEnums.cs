/*
 * Declares enums with explicit values counted from zero: four arrow button directions, eight
 * balloon alignments, a button identifier whose zero value is None, and two drop-down types.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls
{
    public enum ArrowButtonStyles
    {
        ArrowUp = 0,
        ArrowDown = 1,
        ArrowLeft = 2,
        ArrowRight = 3
    }

    public enum BalloonAlignment
    {
        TopLeft = 0,
        TopMiddle = 1,
        TopRight = 2,
        LeftMiddle = 3,
        RightMiddle = 4,
        BottomLeft = 5,
        BottomMiddle = 6,
        BottomRight = 7
    }

    public enum ButtonID
    {
        None = 0,
        Up = 1,
        Down = 2
    }

    public enum DropDownType
    {
        DropDown = 0,
        EditField = 1
    }
}
