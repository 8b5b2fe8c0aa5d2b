// Stand-in for MetroFramework's style enums (MetroFramework namespace), with the values the program uses,
// and the Light theme colours the controls show when the program does not ask for its own.
using System.Drawing;

namespace MetroFramework
{
    public enum MetroColorStyle
    {
        Blue,
        White
    }

    public enum MetroThemeStyle
    {
        Light
    }

    public enum MetroTextBoxSize
    {
        Medium
    }

    public enum MetroLabelSize
    {
        Small
    }

    public enum MetroLabelWeight
    {
        Regular
    }

    public enum MetroCheckBoxSize
    {
        Medium
    }

    public enum MetroComboBoxSize
    {
        Small
    }

    internal static class MetroColors
    {
        public static readonly Color Back = Color.White;
        public static readonly Color Fore = Color.Black;
        public static readonly Color Accent = Color.FromArgb(0, 174, 219);
        public static readonly Color Border = Color.FromArgb(204, 204, 204);
    }
}
