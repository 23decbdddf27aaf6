/*
 * Label output formats; None is -1, so the default value zero means Zpl.
 */
namespace EvdaFen.Enums
{
    public enum LabelFormat
    {
        None = -1,
        Zpl = 0,
        Pdf = 1
    }
}
