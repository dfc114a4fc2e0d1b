/*
 * Plain enumerations for pop-tip direction, animation, color, device, gravity and text alignment.
 * They carry no behaviour, so their explicit integer values are what any cast or stored number
 * sees.
 */
namespace Shared
{
    public enum AMPopTipDirection
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
        None = 4,
    }

    public enum Animate
    {
        None = 0,
        UpToDown = 1,
        DownToUp = 2,
        LeftToRight = 3,
        RightToLeft = 4,
        Rotation = 5,
    }

    /// <summary>
    /// Values are packed 24-bit RGB with one byte per channel, so Red fills the high byte
    /// (0xFF0000) and Blue the low byte.
    /// </summary>
    public enum Color
    {
        Red = 0xFF0000,
        Green = 0x00FF00,
        Blue = 0x0000FF,
    }

    public enum Device
    {
        Android = 0,
        Ios = 1,
        Phone = 2,
    }

    /// <summary>
    /// Codes 0 to 8 walk a 3x3 grid row by row from the top left. Codes 9 to 11 fall outside that
    /// grid.
    /// </summary>
    public enum Gravity
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        CenterLeft = 3,
        Center = 4,
        CenterRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
        CenterVertical = 9,
        CenterHorizontal = 10,
        Frame = 11,
    }

    /// <summary>
    /// Uses the same codes 0 to 8 as Gravity, so one number names the same spot in both enums.
    /// </summary>
    public enum TextAlignment
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        CenterLeft = 3,
        Center = 4,
        CenterRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }
}
