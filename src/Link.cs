/*
 * Holds one hyperlink shown for a record: its display text, its source field and its value.
 * RecordView opens the Value as a URI when the link is clicked.
 */
namespace BingMapBrowser
{
    public class Link
    {
        string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        string fieldName;
        public string FieldName
        {
            get { return fieldName;}
            set { fieldName = value;}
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
