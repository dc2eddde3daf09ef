/*
 * A Button subclass that also carries a url string, stored and returned unchanged through its
 * property.
 */
using System.Windows;
using System.Windows.Controls;

namespace BingMapBrowser
{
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
