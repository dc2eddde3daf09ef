/*
 * Three static limits: filters 3, links 3, list items 4.
 */
namespace BingMapBrowser
{
   public static class Constants
    {
        public static int MAX_FILTERS = 3;

        public static int MAX_LINKS = 3;

        public static int MAX_LISTITEMS = 4;
    }
}
