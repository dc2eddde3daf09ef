/*
 * Calls private members of MainPage and EntityDataService through Host.Call and reflection, and
 * checks how configuration XML becomes MyEntity objects and page fields, how a fetch is built from
 * conditions, and how record attributes are turned into text.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using BingMapBrowser;
using BingMapBrowser.CrmSdk;
using BingMapBrowser.Data;
using Microsoft.Maps.MapControl;
using Xunit;

public class ConfigurationRulesTests
{
    static MyEntity[] GetMetadata(MainPage page, string xml)
    {
        // The XML is handed over as an XmlReader, as the private GetMetadata takes it.
        return (MyEntity[])Host.Call(typeof(MainPage), "GetMetadata", page, XmlReader.Create(new StringReader(xml)));
    }

    static object Field(MainPage page, string name)
    {
        // Reads a private instance field of the page, where GetMetadata stores the global
        // settings.
        return typeof(MainPage).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
    }

    [Fact]
    public void GetMetadata_reads_attributes_by_position_and_elements_in_order()
    {
        // An instance made without running its constructor, so GetMetadata can be tested without
        // setting up the page.
        var page = (MainPage)RuntimeHelpers.GetUninitializedObject(typeof(MainPage));
        // The attribute names are arbitrary letters, so matching values only by position can pass:
        // for each entity the first attribute is its name and the second its display name.
        MyEntity[] entities = GetMetadata(page, @"<c><globalsettings><defaultMapLocation b='1.5,,2.5' a='7'/><nearDistanceUnit x='Miles'/></globalsettings>
<entity b='account' a='Accounts'><address><latitude f='lat'/><longitude f='lon'/></address>
<fetchXml><fetch>{0}</fetch></fetchXml>
<mapcondition t='Name'><condition attribute='name' operator='eq' value='{0}'/> <value t='string' d='A'/></mapcondition>
<link t='Site'><field n='url'/></link><listitem t='Revenue'><field n='revenue'/></listitem>
<tooltip t='Account'><field n='name'/><color v='Red'/><zoomlevel v='15'/></tooltip></entity>
<entity b='contact' a='Contacts'><link t='Blog'><field n='blog'/></link></entity></c>");

        Assert.Equal(new[] { "account", "contact" }, Array.ConvertAll(entities, e => e.EntityName));
        MyEntity account = entities[0];
        Assert.Equal(new object[] { "Accounts", "lat", "lon", "<fetch>{0}</fetch>" }, new object[] { account.EntityDisplayName, account.Address.Latitude, account.Address.Longitude, account.FetchXml });
        Condition condition = Assert.Single(account.Conditions);
        // Expression holds the condition element written out again, with double quotes and " />".
        Assert.Equal(new[] { "Name", "<condition attribute=\"name\" operator=\"eq\" value=\"{0}\" />", "string", "A" }, new[] { condition.Text, condition.Expression, condition.Type, condition.Value });
        Assert.Equal("Site url", account.Links[0].Text + " " + account.Links[0].FieldName);
        Assert.Equal("Revenue revenue", account.ListItems[0].Text + " " + account.ListItems[0].FieldName);
        Assert.Equal("Account name Red 15", account.ToolTip.Text + " " + account.ToolTip.FieldName + " " + account.ToolTip.Color + " " + account.ToolTip.ZoomLevel);
        Assert.Equal("Blog blog", entities[1].Links[0].Text + " " + entities[1].Links[0].FieldName);
        Assert.Equal("1.5,2.5", Field(page, "defaultMapLocation").ToString());
        Assert.Equal(7.0, Field(page, "defaultMapZoomLevel"));
        // Per these assertions the unit "Miles" leaves isNearDistanceInMiles false, while "mile"
        // in the second call sets it true.
        Assert.Equal(false, Field(page, "isNearDistanceInMiles"));

        // Settings with no values and no entities; only the unit setting is checked afterwards.
        GetMetadata(page, "<c><globalsettings><defaultMapLocation/><nearDistanceUnit u='mile'/></globalsettings></c>");
        Assert.Equal(true, Field(page, "isNearDistanceInMiles"));
    }

    [Fact]
    public void The_fetch_takes_each_condition_with_its_value_escaped_and_drops_empty_ones()
    {
        var entity = new MyEntity { FetchXml = "<filter>{0}{1}</filter>" };
        entity.Conditions.Add(new Condition { Expression = "<condition value='{0}'/>", Value = "a<b & 'c\"" });
        entity.Conditions.Add(new Condition { Expression = "<condition value='{0}'/>", Value = "" });
        // The first value comes out with <, &, ' and " escaped; the second is empty, so {1} is
        // filled with nothing rather than with a condition.
        Assert.Equal("<filter><condition value='a&lt;b &amp; &apos;c&quot;'/></filter>", Host.Call(typeof(EntityDataService), "GetFetchXml", null, entity));
    }

    [Fact]
    public void Attribute_values_are_unwrapped_and_a_missing_one_is_zero()
    {
        var record = new Entity { Attributes = new AttributeCollection() };
        record["lookup"] = new EntityReference { LogicalName = "contact", Name = "Nancy" };
        record["unnamed"] = new EntityReference { LogicalName = "contact" };
        record["aliased"] = new AliasedValue { Value = new Money { Value = 12.5m } };
        record["option"] = new OptionSetValue { Value = 3 };
        record["latitude"] = 47.5;
        Func<string, object> get = name => Host.Call(typeof(EntityDataService), "GetAttribute", null, record, name);
        // Expected per name: "LOOKUP" finds "lookup" regardless of case, a reference without a
        // Name gives its LogicalName, an aliased Money gives "12.5", an option set gives "3", a
        // plain double gives "47.5" and a missing attribute gives "0".
        Assert.Equal(new object[] { "Nancy", "contact", "12.5", "3", "47.5", "0" }, new[] { get("LOOKUP"), get("unnamed"), get("aliased"), get("option"), get("latitude"), get("missing") });
    }
}
