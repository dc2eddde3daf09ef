/*
 * Holds one extra field shown for a record: display text, source field name and value, all
 * strings. MyEntity keeps these in ListItems, and ShowMe skips any item whose Text is empty.
 */
using System.Collections.Generic;

namespace BingMapBrowser
{
    public class List
    {
        string text;
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                this.text = value;
            }
        }

        string fieldName;
        public string FieldName
        {
            get
            {
                return fieldName;
            }
            set
            {
                this.fieldName = value;
            }
        }

        string value;
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
