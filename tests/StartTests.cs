/*
 * Starts the whole page through Host.Run, which writes the given map key, loads the page URL from
 * the server, runs "show" to print the element tree and returns everything printed. The assertions
 * read that text to check start-up order, how the configuration is chosen, the error messages when
 * a step fails, and what the map and lists hold after loading.
 */
using System.Text.RegularExpressions;
using Xunit;

public class StartTests
{
    [Fact]
    public void App_starts_with_MainPage_from_its_xaml_and_asks_for_a_map_key()
    {
        // An empty key makes the key warning the very first output.
        string output = Host.Run("show", key: "");
        Assert.StartsWith("[MessageBox] Please set bing map key in BingMapKeys.xml web resource.", output);
        Assert.Contains("#0 MainPage", output);
        // The pattern requires the map to be followed directly by the entity list.
        Assert.Matches(@"Map bingMap Center=0,0 ZoomLevel=1\n *#\d+ MapItemsControl entityList", output);
        Assert.Contains("Button loadNearRecordsButton Content=Load Near Records", output);
        Assert.Contains("RecordView fullRecordView", output);
    }

    [Fact]
    public void Start_downloads_the_configuration_named_by_data_else_the_default()
    {
        // ContactsOnly strips the account entity from the sample, so Accounts can only come from
        // the default configuration.
        string named = Host.Run("show", Host.ContactsOnly());
        Assert.DoesNotContain("Text=Accounts", named);
        Assert.Contains("Text=Contacts", named);
        string byDefault = Host.Run("show", "/WebResources/map.html");
        Assert.Contains("Text=Accounts", byDefault);
    }

    [Fact]
    public void Start_stops_when_the_page_is_no_web_resource_or_the_configuration_cannot_be_had()
    {
        // A page outside /WebResources stops start-up before any configuration is fetched.
        string outside = Host.Run("show", "/map.html");
        Assert.StartsWith("[MessageBox] Error occured while retrieving server url.", outside);
        string missing = Host.Run("show", "/WebResources/map.html?data=missing.xml");
        Assert.StartsWith("[MessageBox] Error occured while downloading the configuration web resource.\nError Message: The remote server returned an error: (404) Not Found.\n", missing);
        // The picker has no entries: the Button follows it directly.
        Assert.Matches(@"ComboBox EntityPicker SelectedIndex=-1\n *#\d+ Button", missing);
    }

    [Fact]
    public void Configuration_centres_the_map_and_lists_entities_with_hidden_filter_panels()
    {
        string output = Host.Run("show");
        Assert.Contains("Map bingMap Center=47.6097,-122.3331 ZoomLevel=12", output);
        Assert.Matches(@"ComboBox EntityPicker SelectedIndex=-1\n *#\d+ TextBlock  Text=Accounts\n *#\d+ TextBlock  Text=Contacts", output);
        Assert.Matches(@"StackPanel Accounts \(hidden\)\n *#\d+ TextBlock  Text=Name\n *#\d+ TextBox  Text=\n", output);
        // The Contacts City filter comes prefilled with Seattle from the configuration.
        Assert.Matches(@"StackPanel Contacts \(hidden\)\n *#\d+ TextBlock  Text=City\n *#\d+ TextBox  Text=Seattle\n", output);
    }

    [Fact]
    public void Records_of_every_entity_become_pins_with_their_tooltip_and_colour_and_grid_rows()
    {
        string output = Host.Run("show");
        // Six pins across both entities.
        Assert.Equal(6, Regex.Matches(output, "Pushpin").Count);
        Assert.Contains("Pushpin  Location=47.6101,-122.3421 Background=#FFFF0000 ToolTip=Account Contoso Coffee", output);
        Assert.Contains("Pushpin  Location=47.615,-122.32 Background=#FF0000FF ToolTip=Contact Nancy Davolio", output);
        Assert.DoesNotContain("Janet", output);
        Assert.Matches(@"TextBlock  Text=Accounts\n *#\d+ TextBlock  Text=Adventure Works", output);
        Assert.Matches(@"TextBlock  Text=Contacts\n *#\d+ TextBlock  Text=Andrew Fuller", output);
    }

    [Fact]
    public void A_fetch_that_the_server_faults_is_reported()
    {
        // Renaming the contact entity makes only that fetch fail; the account pins asserted below
        // show the other fetch still completes.
        string output = Host.Run("show", Host.Variant("test_unknown.xml", "<entity name=\"contact\">", "<entity name=\"nosuchentity\">"));
        Assert.Contains("[MessageBox] Error in retrieve multiple: The entity with a name = 'nosuchentity' was not found.", output);
        Assert.Contains("ToolTip=Account Contoso Coffee", output);
    }
}
