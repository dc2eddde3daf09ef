/*
 * Holds a record's position in two forms: a map-control Location, and separate latitude and
 * longitude strings that are not derived from each other. The Location getter creates an empty
 * Location on first read, so it never returns null.
 */
using Microsoft.Maps.MapControl;

namespace BingMapBrowser
{
    public class Address
    {
        Location location;
        public Location Location
        {
            get
            {
                if (location == null)
                {
                    location = new Location();
                    return location;
                }
                else
                {
                    return location;
                }
            }
            set { location = value; }
        }

        string latitude;
        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        string longitude;
        public string Longitude
        {
            get { return longitude;}
            set { longitude = value; }
        }
    }
}
