/*
 * Holds one filter condition as four independent strings: expression, value, display text and
 * type. None of the properties checks or derives anything, and each one reads as null until it is
 * set.
 */
using System;

namespace BingMapBrowser
{
    public class Condition
    {
        string expression;
        public string Expression
        {
            get { return expression; }
            set { expression = value; }
        }

        string value;
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        string type;
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
    }
}
