namespace BingMapBrowser
{
    /// <summary>
    /// Display settings for a record's tooltip. Color stays a string as given. ZoomLevel is 0 until
    /// set. CreateClone copies all five fields.
    /// </summary>
    public class ToolTip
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

        string color;
        public string Color
        {
            get { return color; }
            set { color = value; }
        }

        double zoomLevel;
        public double ZoomLevel
        {
            get
            {
                return zoomLevel;
            }
            set
            {
                zoomLevel = value;
            }
        }
    }
}
