using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Resources;
using System.Xml;
using BingMapBrowser.CrmSdk;

namespace BingMapBrowser
{
    /// <summary>
    /// Reads the hosting page and the packaged settings, and builds the organization service client.
    /// </summary>
    public static class SilverlightUtility
    {
        /// <summary>
        /// The Key element of BingMapKeys.xml packaged with the application; empty when there is none.
        /// </summary>
        public static string BingMapKey()
        {
            StreamResourceInfo resource = Application.GetResourceStream(new Uri("BingMapKeys.xml", UriKind.Relative));
            if (resource == null) return string.Empty;
            using (XmlReader reader = XmlReader.Create(resource.Stream))
            {
                return reader.ReadToFollowing("Key") ? reader.ReadElementContentAsString().Trim() : string.Empty;
            }
        }

        /// <summary>
        /// The page address before /WebResources/, such as http://server/org; an empty relative Uri
        /// when the page is not a web resource.
        /// </summary>
        public static Uri GetServerBaseUrl()
        {
            string page = HtmlPage.Document.DocumentUri.ToString();
            int index = page.IndexOf("/WebResources/", StringComparison.OrdinalIgnoreCase);
            return index < 0 ? new Uri(string.Empty, UriKind.Relative) : new Uri(page.Substring(0, index));
        }

        /// <summary>
        /// The page's data query parameter: the name of the configuration web resource.
        /// </summary>
        public static string GetConfigFile()
        {
            string name;
            return HtmlPage.Document.QueryString.TryGetValue("data", out name) ? name : null;
        }

        public static Uri CombineUrl(Uri baseUrl, string relativeUrl)
        {
            return new Uri(baseUrl.ToString().TrimEnd('/') + "/" + relativeUrl.TrimStart('/'));
        }

        public static void Trace(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public static IOrganizationService GetSoapService()
        {
            Uri serviceUrl = CombineUrl(GetServerBaseUrl(), "XRMServices/2011/Organization.svc/web");
            BasicHttpBinding binding = new BasicHttpBinding(serviceUrl.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            return new MyOrganizationServiceClient(binding, new EndpointAddress(serviceUrl));
        }
    }
}
