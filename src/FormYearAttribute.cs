/*
 * Tags a class with a form year, which the example program matches against the parsed args[1].
 */
using System;

namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int formYear)
        {
            FormYear = formYear;
        }

        public int FormYear { get; }
    }
}
