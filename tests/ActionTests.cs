/*
 * Drives the whole program through Host.Run with a newline-separated script of user actions
 * (select, type, click, rightclick, show) and checks the text it gives back: element dumps from
 * show, message boxes, navigations and page evaluations. Each dump starts at "#0 MainPage", so
 * splitting the output on that text separates what came before the first show from each later
 * dump. Private handlers are called directly with Host.Call where a script cannot time the clicks.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using BingMapBrowser;
using Xunit;

public class ActionTests
{
    /// <summary>The records that a show's near-records grid lists, in name order.</summary>
    static string[] Grid(string show)
    {
        // Searches only the text after the first "nearRecordsGrid" and takes each cell that
        // follows an Accounts or Contacts cell: "Text=Accounts\n  #12 TextBlock  Text=Contoso
        // Coffee" gives "Contoso Coffee". Sorting makes the result independent of the order in
        // which records arrive.
        return Regex.Matches(show.Substring(show.IndexOf("nearRecordsGrid")), @"Text=(?:Accounts|Contacts)\n *#\d+ TextBlock  Text=(.*)")
            .Select(m => m.Groups[1].Value).OrderBy(name => name).ToArray();
    }

    [Fact]
    public void Picking_an_entity_shows_its_filter_panel_and_hides_the_one_shown_before()
    {
        string output = Host.Run("select EntityPicker 0\nselect EntityPicker 1\nshow");
        Assert.Contains("StackPanel Accounts (hidden)", output);
        Assert.Contains("StackPanel Contacts\n", output);
    }

    [Fact]
    public void Load_Records_runs_the_fetch_with_the_typed_values_and_an_empty_box_drops_its_condition()
    {
        // "type #13" with no text empties that box, so its condition should be dropped, while
        // "type #10 coffee" fills another one.
        string output = Host.Run("show\ntype #13\ntype #10 coffee\nclick LoadRecords\nshow");
        string[] shows = output.Split("#0 MainPage");
        Assert.Equal(new[] { "Andrew Fuller", "Contoso Coffee", "Fourth Coffee", "Janet Leverling", "Nancy Davolio" }, Grid(shows.Last()));
        // One pushpin per listed record: five names, five pins.
        Assert.Equal(5, Regex.Matches(shows.Last(), "Pushpin").Count);
    }

    [Fact]
    public void Load_Records_clicked_again_before_the_replies_are_in_lists_each_record_once()
    {
        string output = Host.Run("show", started: () =>
        {
            // Two clicks before any reply is handled; the grid must still hold 6 rows, not each
            // record twice.
            Host.Call(typeof(MainPage), "LoadRecords_Click", Application.Current.RootVisual, null, null);
            Host.Call(typeof(MainPage), "LoadRecords_Click", Application.Current.RootVisual, null, null);
        });
        Assert.Equal(6, Grid(output).Length);
    }

    [Fact]
    public void Load_Records_before_the_configuration_is_in_says_so()
    {
        // The second argument points the page at a configuration that does not exist, so the 404
        // message comes first, then the click's own message.
        string output = Host.Run("click LoadRecords", "/WebResources/map.html?data=missing.xml");
        Assert.Equal("[MessageBox] Error occured while downloading the configuration web resource.\nError Message: The remote server returned an error: (404) Not Found.\n[MessageBox] Metadata of Entities is not set yet.", output.Trim());
    }

    [Fact]
    public void A_map_click_shows_the_point_to_3_decimals()
    {
        Assert.Contains("TextBlock latLongLabel Text=47.610, -122.333\n", Host.Run("click bingMap 400 300\nshow"));
    }

    [Fact]
    public void Near_records_lists_the_records_within_the_distance_of_the_clicked_point_and_0_lists_all()
    {
        // shows[0] is the text before the first dump, shows[1] the dump for distance 1 and
        // shows[2] the dump for distance 0, followed by the message from the last click, which has
        // no show after it.
        string[] shows = Host.Run("click bingMap 400 300\ntype distance 1\nclick loadNearRecordsButton\nshow\ntype distance 0\nclick loadNearRecordsButton\nshow\ntype distance\nclick loadNearRecordsButton").Split("#0 MainPage");
        Assert.Equal(new[] { "Contoso Coffee", "Fabrikam" }, Grid(shows[1]));
        Assert.Equal(6, Grid(shows[2]).Length);
        Assert.EndsWith("[MessageBox] Please enter the near distance as a number.\n", shows[2]);
    }

    [Fact]
    public void A_pin_click_zooms_to_the_record_and_opens_its_details()
    {
        string output = Host.Run("show\nclick {ToolTip=Account Contoso Coffee}\nshow").Split("#0 MainPage").Last();
        Assert.Contains("Map bingMap Center=47.6101,-122.3421 ZoomLevel=15", output);
        Assert.Contains("Border detailsPane Background=#FFFFFFFF\n", output);
        Assert.Contains("Button formButton Content=Accounts Foreground=#FFFF0000", output);
        Assert.Contains("LinkViewButton  Content=Web Site", output);
        Assert.Matches(@"Text=Primary Contact\n.*Text=Nancy Davolio\n.*\n.*Text=Revenue\n.*Text=1500000.5\n.*\n.*Text=Industry\n.*Text=3\n", output);
    }

    [Fact]
    public void The_X_button_closes_the_details_pane()
    {
        string output = Host.Run("show\nclick {ToolTip=Account Fabrikam}\nclick CloseButton\nshow").Split("#0 MainPage").Last();
        Assert.Contains("Border detailsPane Background=#FFFFFFFF (hidden)", output);
    }

    [Fact]
    public void A_link_opens_its_value_in_a_new_window()
    {
        string output = Host.Run("show\nclick {ToolTip=Account Contoso Coffee}\nshow\nclick {LinkViewButton}");
        Assert.EndsWith("[Navigate] http://www.contoso.com/ _blank \n", output);
    }

    [Fact]
    public void A_link_without_a_value_says_so_and_one_that_is_no_url_shows_the_error()
    {
        string output = Host.Run("show\nclick {ToolTip=Account Fabrikam}\nshow\nclick {LinkViewButton}\nclick {ToolTip=Account Fourth Coffee}\nshow\nclick {LinkViewButton}");
        Assert.Contains("[MessageBox] Field Web Site is empty.\n", output);
        Assert.Contains("[MessageBox] Exception Occured while clicking the link.\nError Message: Invalid URI: The format of the URI could not be determined.", output);
        Assert.DoesNotContain("[Navigate]", output);
    }

    [Fact]
    public void The_form_button_opens_the_record_form_in_an_800_by_800_window()
    {
        string output = Host.Run("show\nclick {ToolTip=Account Fabrikam}\nclick formButton");
        // $ requires the window features, ending in height and width 800, to close the output, so
        // this navigation is the last thing printed.
        Assert.Matches(@"\[Navigate\] http://127\.0\.0\.1:\d+/org/main\.aspx\?etn=account&id=a1000000-0000-0000-0000-000000000003&pagetype=entityrecord _blank \S*resizable=yes\S*,height=800,width=800\n$", output);
    }

    [Fact]
    public void A_right_click_on_the_grid_opens_the_selected_record_or_asks_for_a_row()
    {
        string output = Host.Run("rightclick nearRecordsGrid\nselect nearRecordsGrid 1\nrightclick nearRecordsGrid",
            Host.ContactsOnly());
        // The first right click comes before any row is selected, so its message must open the
        // output.
        Assert.StartsWith("[MessageBox] Please select the row first and then right click to open the record's form.\n", output);
        Assert.Contains("main.aspx?etn=contact&id=c1000000-0000-0000-0000-000000000002&pagetype=entityrecord", output);
    }

    [Fact]
    public void An_unhandled_exception_is_reported_to_the_page_and_the_program_goes_on()
    {
        // Host.Variant rewrites the contact entity's mapping to "{logical}"; per the assertions,
        // the resulting format error reaches the page as an [Eval] call, and the map click after
        // it still updates the label.
        string output = Host.Run("click LoadRecords\nclick bingMap 400 300\nshow", Host.Variant("test_brace.xml", "mapping=\"logical\"><entity name=\"contact\"", "mapping=\"{logical}\"><entity name=\"contact\""));
        Assert.Contains("\n[Eval] throw new Error(\"Unhandled Error in Silverlight Application Input string was not in a correct format.", output);
        Assert.Contains("latLongLabel Text=47.610, -122.333", output);
    }
}
