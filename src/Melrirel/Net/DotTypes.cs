/*
 * Numbers the dot states, from pen down (0) through move, up and hover to error (4).
 */
namespace Melrirel.Net
{
    public enum DotTypes
    {
        PEN_DOWN = 0,
        PEN_MOVE = 1,
        PEN_UP = 2,
        PEN_HOVER = 3,
        PEN_ERROR = 4
    }
}
