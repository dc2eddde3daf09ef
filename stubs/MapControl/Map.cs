// Stand-in for the map control (see README): it fetches no tiles and checks no key; it keeps the view and
// turns viewport points into locations (Web Mercator, 256-pixel tiles).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Maps.MapControl
{
    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", Latitude, Longitude); }
    }

    public class ApplicationIdCredentialsProvider
    {
        public ApplicationIdCredentialsProvider(string applicationId) { ApplicationId = applicationId; }
        public string ApplicationId { get; }
    }

    public class MapMouseEventArgs : EventArgs
    {
        public MapMouseEventArgs(Point viewportPoint) { ViewportPoint = viewportPoint; }
        public Point ViewportPoint { get; }
    }

    public class Map : Control
    {
        public Map() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; }
        public ApplicationIdCredentialsProvider CredentialsProvider { get; set; }
        public Location Center { get; set; } = new Location();
        public double ZoomLevel { get; set; } = 1;
        /// <summary>
        /// The viewport is a fixed 800 by 600 unless set, whereas the real control takes it from
        /// its size on screen.
        /// </summary>
        public Size ViewportSize { get; set; } = new Size(800, 600);
        public override IEnumerable<UIElement> VisualChildren { get { return Children; } }

        public event EventHandler<MapMouseEventArgs> MouseClick;

        /// <summary>Host side: the user clicks the map at a viewport point.</summary>
        public void RaiseMouseClick(Point viewportPoint) { MouseClick?.Invoke(this, new MapMouseEventArgs(viewportPoint)); }

        public void SetView(Location center, double zoomLevel)
        {
            Center = center;
            ZoomLevel = zoomLevel;
        }

        public Location ViewportPointToLocation(Point viewportPoint)
        {
            double world = 256 * Math.Pow(2, ZoomLevel);
            double sin = Math.Sin(Center.Latitude * Math.PI / 180);
            double x = (Center.Longitude + 180) / 360 * world + viewportPoint.X - ViewportSize.Width / 2;
            double y = (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * world + viewportPoint.Y - ViewportSize.Height / 2;
            double latitude = 90 - 360 * Math.Atan(Math.Exp((y / world - 0.5) * 2 * Math.PI)) / Math.PI;
            return new Location(latitude, x / world * 360 - 180);
        }
    }

    public class MapItemsControl : ItemsControl { }

    public class Pushpin : ContentControl
    {
        public Location Location { get; set; }
    }
}
