/*
 * Tags a class with a form type string, which the example program matches against args[0].
 */
using System;

namespace FireFormInterfaces
{
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }
}
