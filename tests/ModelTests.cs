/*
 * Checks model classes directly, without starting the page: message-box output of an entity is
 * gathered by redirecting the console through Host.Capture, attribute access on Entity is checked
 * against its dictionary, and EntityViewModel and MyEntity are driven through their own methods
 * with hand-built data.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using BingMapBrowser;
using BingMapBrowser.CrmSdk;
using BingMapBrowser.ViewModel;
using Microsoft.Maps.MapControl;
using Xunit;

public class ModelTests
{
    [Fact]
    public void ShowMe_shows_the_entity_values_in_message_boxes()
    {
        var entity = new MyEntity { EntityName = "account" };
        entity.Address.Latitude = "lat";
        entity.Address.Longitude = "lon";
        entity.Conditions.Add(new Condition { Text = "Name", Type = "string", Expression = "<condition/>", Value = "A" });
        entity.Links.Add(new Link { Text = "Site", FieldName = "url" });
        // A list item with empty Text is left out of the printed LISTITEMS section, as the
        // expected string below shows.
        entity.ListItems.Add(new List { Text = "", FieldName = "skipped" });
        entity.ToolTip.Text = "Account";
        entity.ToolTip.FieldName = "name";
        entity.ToolTip.Color = "Red";
        string output = Host.Capture(new StringWriter(), entity.ShowMe);
        // Each message box prints one line with a "[MessageBox] " prefix, so the prefixes are
        // stripped and newlines become bars, which leaves the trailing bar.
        Assert.Equal("Start: account|lat|lon|FILTERS|Name|string|<condition/>|A|LINKS|Site|url|LISTITEMS|TOOLTIP|Account|name|Red|",
            output.Replace("[MessageBox] ", "").Replace("\n", "|"));
    }

    [Fact]
    public void Entity_attributes_are_read_and_written_through_CollectionExtensions()
    {
        var entity = new Entity();
        Assert.Null(entity.GetAttributeValue<string>("name"));
        entity["name"] = "Contoso";
        // Writing the same key twice replaces the value, so only two attributes remain.
        entity["name"] = "Fabrikam";
        entity["revenue"] = new Money { Value = 5 };
        Assert.Equal(2, entity.Attributes.Count);
        Assert.Equal("Fabrikam", entity["name"]);
        Assert.Equal(5, entity.GetAttributeValue<Money>("revenue").Value);
        Assert.Throws<KeyNotFoundException>(() => entity["missing"]);
    }

    [Fact]
    public void Near_records_include_the_bound_and_convert_miles()
    {
        // The constructor is skipped, so none of the view model's usual setup runs, and only the
        // fields set below are used by GetNearRecords.
        var vm = (EntityViewModel)RuntimeHelpers.GetUninitializedObject(typeof(EntityViewModel));
        var record = new MyEntity();
        record.Address.Location = new Location(0, 0);
        vm.AllRecords = new[] { record };
        vm.ClickedLocation = new Location(1, 0);
        // Haversine distance for one degree of latitude on a 6371 km sphere: s = sin(0.5°), so
        // about 111.19 km.
        double s = Math.Sin(Math.PI / 180 / 2);
        double km = 6371 * 2 * Math.Atan2(Math.Sqrt(s * s), Math.Sqrt(1 - s * s));
        vm.GetNearRecords(km, false);
        Assert.Single(vm.NearRecords);
        // One step below the exact distance must exclude the record, which shows the bound is
        // inclusive.
        vm.GetNearRecords(Math.BitDecrement(km), false);
        Assert.Empty(vm.NearRecords);
        // With miles set, the radius is given in miles (km / 1.60934); the tiny factor absorbs
        // rounding from converting it back.
        vm.GetNearRecords(km / 1.60934 * 1.000001, true);
        Assert.Single(vm.NearRecords);
    }

    [Fact]
    public void A_clone_has_lists_of_its_own_and_is_found_by_display_name()
    {
        var source = new MyEntity { EntityName = "account", EntityDisplayName = "Accounts", FetchXml = "<fetch/>" };
        source.Conditions.Add(new Condition { Value = "A" });
        source.Links.Add(new Link { Value = "url" });
        source.ListItems.Add(new List { Value = "3" });
        source.ToolTip.Color = "Red";
        // The lookup is by display name, and "accounts" finds "Accounts", so case is ignored.
        MyEntity clone = MyEntity.CreateClone("accounts", new ObservableCollection<MyEntity> { new MyEntity { EntityDisplayName = "Contacts" }, source });
        clone.Conditions[0].Value = "B";
        clone.Links[0].Value = "other";
        clone.ListItems[0].Value = "4";
        clone.ToolTip.Color = "Blue";
        // Editing the clone leaves the source unchanged, so every list and the tooltip are
        // separate copies.
        Assert.Equal(new[] { "A", "url", "3", "Red" }, new[] { source.Conditions[0].Value, source.Links[0].Value, source.ListItems[0].Value, source.ToolTip.Color });
        // FetchXml is not carried over to the clone.
        Assert.Equal(new[] { "account", "Accounts", null }, new[] { clone.EntityName, clone.EntityDisplayName, clone.FetchXml });
        Assert.Null(MyEntity.CreateClone("Leads", new ObservableCollection<MyEntity> { source }));
    }
}
