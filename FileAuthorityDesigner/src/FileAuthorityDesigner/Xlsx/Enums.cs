/*
 * Int-backed spreadsheet formatting enums for border edge, underline, line style, border weight
 * and horizontal alignment. XHAlign takes implicit values 0 to 3 in declaration order.
 */
using System;

namespace FileAuthorityDesigner.Xlsx
{
    public enum XBordersIndex : int
    {
        EdgeBottom = 0,
    }

    public enum XUnderline : int
    {
        None = 0,
        Single = 1,
    }
    public enum XLineStyle : int
    {
        None = 0,
        Continuous = 1,
    }

    public enum XBorderWeight : int
    {
        Thin = 0,
        Medium = 1,
        Thick = 2
    }
    public enum XHAlign : int
    {
        General,
        Left,
        Center,
        Right,
    }
}
