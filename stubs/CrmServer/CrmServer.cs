// Stand-in for the CRM server (see README), on the loopback address given with --urls http://127.0.0.1:PORT/:
//   GET  /{org}/WebResources/{name}                    a file of the project's web resources (src/WebResources)
//   POST /{org}/XRMServices/2011/Organization.svc/web  the organization service's RetrieveMultiple with a
//        FetchExpression, evaluated over the records of data.json and answered in SOAP; an unknown entity
//        or query gets a SOAP fault.
// data.json holds the records of each entity by its logical name; a value is a string, a number (int, or
// double when written with a point), or {"Money": n}, {"OptionSetValue": n} or
// {"EntityReference": logicalName, "Id": id, "Name": name}.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

public static class CrmServer
{
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XNamespace Services = "http://schemas.microsoft.com/xrm/2011/Contracts/Services";
    static readonly XNamespace Contracts = "http://schemas.microsoft.com/xrm/2011/Contracts";
    static readonly XNamespace Generic = "http://schemas.datacontract.org/2004/07/System.Collections.Generic";
    static readonly XNamespace Schema = "http://www.w3.org/2001/XMLSchema";
    static readonly XNamespace Instance = "http://www.w3.org/2001/XMLSchema-instance";
    static readonly string Folder = AppContext.BaseDirectory;
    static readonly JsonElement Records = JsonDocument.Parse(File.ReadAllText(Path.Combine(Folder, "data.json"))).RootElement;

    public static void Main(string[] args)
    {
        Start(args[Array.IndexOf(args, "--urls") + 1]);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string url)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() =>
        {
            try { while (true) Serve(listener.GetContext()); }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        int resource = path.IndexOf("/WebResources/", StringComparison.OrdinalIgnoreCase);
        string file = Path.Combine(Folder, "WebResources", Path.GetFileName(path));
        byte[] body = Array.Empty<byte>();
        if (context.Request.HttpMethod == "GET" && resource >= 0 && File.Exists(file)) body = File.ReadAllBytes(file);
        else if (context.Request.HttpMethod == "POST" && path.EndsWith("/XRMServices/2011/Organization.svc/web", StringComparison.OrdinalIgnoreCase))
        {
            XElement answer;
            try { answer = RetrieveMultiple(XDocument.Load(context.Request.InputStream)); }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                answer = new XElement(Soap + "Fault", new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message));
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            body = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XAttribute(XNamespace.Xmlns + "a", Contracts), new XAttribute(XNamespace.Xmlns + "b", Generic),
                new XAttribute(XNamespace.Xmlns + "c", Schema), new XAttribute(XNamespace.Xmlns + "i", Instance),
                new XElement(Soap + "Body", answer)).ToString(SaveOptions.DisableFormatting));
        }
        else context.Response.StatusCode = 404;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    static XElement RetrieveMultiple(XDocument request)
    {
        // Only FetchExpression queries are evaluated here, while the CRM server also evaluates
        // QueryExpression and other query types.
        XElement query = request.Descendants(Contracts + "Query").FirstOrDefault() ?? throw new ArgumentException("Only a FetchExpression query is supported.");
        XElement entity = XElement.Parse(query.Value).Element("entity");
        string name = (string)entity.Attribute("name");
        if (!Records.TryGetProperty(name, out JsonElement records)) throw new ArgumentException("The entity with a name = '" + name + "' was not found.");
        string[] columns = entity.Elements("attribute").Select(a => (string)a.Attribute("name")).ToArray();
        bool all = entity.Element("all-attributes") != null;
        // Order, link-entity and count elements of the fetch are not applied and FormattedValues
        // stays empty, whereas the CRM server sorts, joins and limits the results and fills
        // formatted values for option sets, money and lookups.
        var found = records.EnumerateArray().Where(r => entity.Elements("filter").All(f => Matches(r, f))).Select(r => new XElement(Contracts + "Entity",
            new XElement(Contracts + "Attributes", r.EnumerateObject().Where(p => p.Name != "id" && (all || columns.Contains(p.Name))).Select(p =>
                new XElement(Contracts + "KeyValuePairOfstringanyType", new XElement(Generic + "key", p.Name), Value(p.Value)))),
            new XElement(Contracts + "EntityState", new XAttribute(Instance + "nil", true)),
            new XElement(Contracts + "FormattedValues"),
            new XElement(Contracts + "Id", r.GetProperty("id").GetString()),
            new XElement(Contracts + "LogicalName", name),
            new XElement(Contracts + "RelatedEntities")));
        // Every matching record comes back in one response, with MoreRecords false and no paging
        // cookie; the CRM server returns one page at a time, 5000 records by default, and sets
        // MoreRecords when more remain.
        return new XElement(Services + "RetrieveMultipleResponse", new XElement(Services + "RetrieveMultipleResult",
            new XElement(Contracts + "Entities", found),
            new XElement(Contracts + "EntityName", name),
            new XElement(Contracts + "MinActiveRowVersion", -1),
            new XElement(Contracts + "MoreRecords", false),
            new XElement(Contracts + "PagingCookie"),
            new XElement(Contracts + "TotalRecordCount", -1),
            new XElement(Contracts + "TotalRecordCountLimitExceeded", false)));
    }

    static XElement Value(JsonElement value)
    {
        if (value.ValueKind == JsonValueKind.String) return Typed("c:string", value.GetString());
        if (value.ValueKind == JsonValueKind.Number) return Typed(value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 ? "c:int" : "c:double", value.GetRawText());
        JsonProperty kind = value.EnumerateObject().First();
        if (kind.Name != "EntityReference") return Typed("a:" + kind.Name, new XElement(Contracts + "Value", kind.Value.GetRawText()));
        return Typed("a:EntityReference", new XElement(Contracts + "Id", value.GetProperty("Id").GetString()),
            new XElement(Contracts + "LogicalName", kind.Value.GetString()), new XElement(Contracts + "Name", value.GetProperty("Name").GetString()));
    }

    static XElement Typed(string type, params object[] content)
    {
        return new XElement(Generic + "value", new XAttribute(Instance + "type", type), content);
    }

    /// <summary>A filter of type "and" (the default) or "or" over its conditions and nested filters; an empty one matches.</summary>
    static bool Matches(JsonElement record, XElement filter)
    {
        var results = filter.Elements().Select(e => e.Name.LocalName == "filter" ? Matches(record, e) : Test(record, e));
        return (string)filter.Attribute("type") == "or" ? results.DefaultIfEmpty(true).Any(b => b) : results.All(b => b);
    }

    /// <summary>A condition on the attribute's plain value: a lookup by its id, money and option sets by their number.</summary>
    static bool Test(JsonElement record, XElement condition)
    {
        string op = (string)condition.Attribute("operator");
        string expected = (string)condition.Attribute("value");
        object actual = null;
        if (record.TryGetProperty((string)condition.Attribute("attribute"), out JsonElement value))
        {
            if (value.ValueKind == JsonValueKind.Object) value = value.EnumerateObject().First().Name == "EntityReference" ? value.GetProperty("Id") : value.EnumerateObject().First().Value;
            actual = value.ValueKind == JsonValueKind.Number ? value.GetDouble() : value.GetString();
        }
        if (op == "null" || op == "not-null") return (actual == null) == (op == "null");
        if (actual == null) return false;
        int order = actual is double number && double.TryParse(expected, NumberStyles.Float, CultureInfo.InvariantCulture, out double other)
            ? number.CompareTo(other) : string.Compare(actual.ToString(), expected, StringComparison.OrdinalIgnoreCase);
        bool like = Regex.IsMatch(actual.ToString(), "^" + Regex.Escape(expected).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        switch (op)
        {
            case "eq": return order == 0;
            case "ne": return order != 0;
            case "lt": return order < 0;
            case "le": return order <= 0;
            case "gt": return order > 0;
            case "ge": return order >= 0;
            case "like": return like;
            case "not-like": return !like;
            // Operators not listed above fault here, while FetchXML on the CRM server also
            // supports others such as in, between and on.
            default: throw new ArgumentException("The condition operator '" + op + "' is not supported.");
        }
    }
}
