using System;

namespace ObnoLix
{
    /// <summary>
    /// The panel attached to a scanner port does not match the hardware type or version the scanner reports.
    /// </summary>
    public class HwTypeException : Exception
    {
    }
}
