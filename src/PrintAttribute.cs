/*
 * Tags a class with a template file name, which the example program matches against args[2] when
 * it picks a layout.
 */
using System;

namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string templateFileName)
        {
            TemplateFileName = templateFileName;
        }

        public string TemplateFileName { get; }
    }
}
