using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BingMapBrowser
{
    /// <summary>
    /// A button that carries a url string alongside its content.
    /// </summary>
    public class LinkViewButton : Button
    {
        private string _url;
        public string url
        {
            get
            {
                return this._url;
            }
            set
            {
                this._url = value;
            }
        }
    }
}
