/*
 * Builds a map browser page whose contents come from an XML configuration web resource downloaded
 * from the server. The constructor gives the map its credentials and starts the download; when it
 * completes, GetMetadata walks the XML once with a forward-only reader into MyEntity objects and
 * also fills the default view and distance-unit fields. Those entities go to the view model, and a
 * hidden filter panel per entity plus the near-records grid are built from it. Map clicks store a
 * location on the view model, the near-records button sends the typed distance and unit, and
 * pushpin clicks fill the details pane.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.IO;

using BingMapBrowser.ViewModel;
using Microsoft.Maps.MapControl;

namespace BingMapBrowser
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Also the page's DataContext, so bindings created without a Source, such as the
        /// near-records grid's, resolve against it.
        /// </summary>
        private EntityViewModel vm;
        /// <summary>
        /// Stays true unless the configuration's nearDistanceUnit says otherwise.
        /// </summary>
        private bool isNearDistanceInMiles = true;
        /// <summary>
        /// Stays null when the configuration has no usable defaultMapLocation, and then the map
        /// keeps its initial view.
        /// </summary>
        private Location defaultMapLocation;
        private double defaultMapZoomLevel;

        /// <summary>
        /// The one filter panel currently shown, so the next selection can collapse it before
        /// showing another.
        /// </summary>
        private StackPanel currentVisiblePanel = null;

        public MainPage()
        {
            InitializeComponent();

            vm = new EntityViewModel();
            this.DataContext = vm;

            string bingMapKey = SilverlightUtility.BingMapKey();
            if (string.IsNullOrEmpty(bingMapKey))
            {
                // Returning here leaves the map without credentials and never starts the
                // configuration download, so no entities are loaded.
                MessageBox.Show("Please set bing map key in BingMapKeys.xml web resource.");
                return;
            }
            ApplicationIdCredentialsProvider credentialsProvider = new ApplicationIdCredentialsProvider(bingMapKey);
            this.bingMap.CredentialsProvider = credentialsProvider;

            Uri serverUrl = SilverlightUtility.GetServerBaseUrl();
            if (string.IsNullOrEmpty(serverUrl.ToString()))
            {
                MessageBox.Show("Error occured while retrieving server url.\nMake sure silverlight is hosted in the html webresource.");
                return;
            }
            string webresourceName = SilverlightUtility.GetConfigFile();
            if (string.IsNullOrEmpty(webresourceName))
            {
                // Used when no configuration name is supplied.
                webresourceName = "new_BingMapConfig.xml";
            }
            SilverlightUtility.Trace("ServerUrl: " + serverUrl);
            SilverlightUtility.Trace("Config File Name: " + webresourceName);

            // The web resource path is relative to the server base, e.g.
            // WebResources/new_BingMapConfig.xml under the server URL.
            Uri webresourceUrl = SilverlightUtility.CombineUrl(serverUrl, "WebResources/" + webresourceName);

            SilverlightUtility.Trace("Web resource url: " + webresourceUrl);

            WebClient client = new WebClient();
            // The handler is attached before the asynchronous call so its completion is always
            // delivered to client_DownloadStringCompleted.
            client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
            client.DownloadStringAsync(webresourceUrl);
        }

        /// <summary>
        /// The body only runs when the download succeeded; on an error no entities, filters or map
        /// defaults are loaded, and the error is shown.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {

            MyEntity[] metadata = null;
            if (e.Error == null)
            {
                using (StringReader sr = new StringReader(e.Result))
                {
                    using (XmlReader reader = XmlReader.Create(sr))
                    {
                        metadata = GetMetadata(reader);
                        // Zoom comes from the same globalsettings element; if a location was read
                        // but no zoom attribute followed it, defaultMapZoomLevel is still 0.
                        if (null != defaultMapLocation)
                        {
                            bingMap.Center = defaultMapLocation;
                            bingMap.ZoomLevel = defaultMapZoomLevel;
                        }

                        SilverlightUtility.Trace("Loaded Config file successfuly");
                    }
                }
                // The panels read vm.Metadata and bind NearRecords, so they are built only after
                // QueryEntity has been handed the parsed entities; a failure in any of the three
                // steps is reported together here, while parse errors are reported inside
                // GetMetadata.
                try
                {
                    vm.QueryEntity(metadata);
                    LoadFiltersPanel();
                    LoadNearRecordsPanel();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error loading the entities. Make sure you are online. " + ex.Message);
                }
            }
            else
                MessageBox.Show("Error occured while downloading the configuration web resource.\nError Message: " + e.Error.Message);
        }

        /// <summary>
        /// For each entity, one collapsed horizontal panel named with the entity's display name
        /// holds a label and a text box per condition; EntityPicker_SelectionChanged finds a panel
        /// by that name to show it.
        /// </summary>
        private void LoadFiltersPanel()
        {
            EntityPicker.ItemsSource = vm.Metadata;
            EntityPicker.DisplayMemberPath = "EntityDisplayName";

            foreach (var entity in this.vm.Metadata)
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                sp.Visibility = System.Windows.Visibility.Collapsed;
                sp.Name = entity.EntityDisplayName;
                foreach (var con in entity.Conditions)
                {
                    // text block
                    TextBlock textBlock = new TextBlock();
                    textBlock.Margin = new Thickness(10, 0, 0, 0);
                    textBlock.MinWidth = 50;
                    var binding = new Binding("Text");
                    binding.Source = con;
                    binding.Mode = BindingMode.TwoWay;
                    textBlock.SetBinding(TextBlock.TextProperty, binding);
                    // text box
                    TextBox textBox = new TextBox();
                    textBox.MinWidth = 50;
                    textBox.Margin = new Thickness(5, 0, 0, 0);
                    // Edits in the box are written back to the Condition's Value through this
                    // two-way binding, so the Condition holds whatever the user types.
                    binding = new Binding("Value");
                    binding.Source = con;
                    binding.Mode = BindingMode.TwoWay;
                    textBox.SetBinding(TextBox.TextProperty, binding);

                    sp.Children.Add(textBlock);
                    sp.Children.Add(textBox);
                }
                // Only StackPanels are added here, which is what the selection handler looks for
                // among the filters children.
                this.filters.Children.Add(sp);

            }
        }
        /// <summary>
        /// The near-records grid shows each record's entity display name and tooltip value, and
        /// follows the view model's NearRecords.
        /// </summary>
        private void LoadNearRecordsPanel()
        {
            // Without turning off generation, the grid would add a column for every public
            // property in addition to the two defined below.
            nearRecordsGrid.AutoGenerateColumns = false;
            nearRecordsGrid.IsReadOnly = true;
            foreach (string path in new string[] { "EntityDisplayName", "ToolTip.Value" })
            {
                DataGridTextColumn column = new DataGridTextColumn();
                column.Binding = new Binding(path);
                nearRecordsGrid.Columns.Add(column);
            }
            // The binding has no Source, so it resolves NearRecords on the inherited DataContext,
            // the view model.
            nearRecordsGrid.SetBinding(DataGrid.ItemsSourceProperty, new Binding("NearRecords"));
        }

        private void EntityPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            #region Filters
            // The previous panel is collapsed first so only the selected entity's conditions
            // remain visible.
            if (currentVisiblePanel != null)
            {
                currentVisiblePanel.Visibility = Visibility.Collapsed;
            }
            MyEntity item = (MyEntity)EntityPicker.SelectedItem;
            foreach (UIElement ele in this.filters.Children)
            {
                // Children other than StackPanels are skipped by this type test.
                if (ele as StackPanel != null)
                {
                    StackPanel stackPanel = (StackPanel)ele;
                    if (stackPanel.Name.Equals(item.EntityDisplayName))
                    {
                        stackPanel.Visibility = Visibility.Visible;
                        currentVisiblePanel = stackPanel;
                    }
                }
            }
            #endregion
        }

        private void LoadRecords_Click(object sender, RoutedEventArgs e)
        {
            // The parameterless overload is used here; the parsed metadata was passed only on the
            // first call after the configuration loaded.
            vm.QueryEntity();
        }

        private void loadNearRecordsButton_Click(object sender, RoutedEventArgs e)
        {
            // The text must be a number in the current culture's format; empty or other text asks
            // for one.
            double distance;
            if (!double.TryParse(this.distance.Text, out distance))
            {
                MessageBox.Show("Please enter the near distance as a number.");
                return;
            }
            // The unit flag comes from the configuration, defaulting to miles when none was read.
            vm.GetNearRecords(distance, isNearDistanceInMiles);
        }

        private void bingMap_MouseClick(object sender, MapMouseEventArgs e)
        {
            // Converts the clicked viewport pixel to latitude and longitude before storing it.
            Location location = bingMap.ViewportPointToLocation(e.ViewportPoint);
            vm.ClickedLocation = location;
            // Three decimal places, e.g. 47.6062, -122.3321 is shown as 47.606, -122.332.
            latLongLabel.Text = string.Format("{0:0.000}, {1:0.000}", location.Latitude, location.Longitude);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.detailsPane.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void EntityPushPin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Each pushpin's DataContext is the MyEntity it represents; a null entity or a
                // sender that is not a Pushpin throws, and the catch below reports it.
                MyEntity item = ((FrameworkElement)sender).DataContext as MyEntity;
                Pushpin pin = (Pushpin)sender;

                // Centers on the record at the zoom level read from its tooltip element in the
                // configuration.
                bingMap.SetView(item.Address.Location, item.ToolTip.ZoomLevel);

                this.fullRecordView.DataContext = item;
                // bind the sub grid
                this.fullRecordView.listGrid.ItemsSource = item.ListItems;
                // bind links to tabpanels
                this.fullRecordView.linksBox.ItemsSource = item.Links;
                // The form button takes the pin's background brush, so the pane's button matches
                // the clicked pin's color.
                this.fullRecordView.formButton.Foreground = pin.Background;
                this.detailsPane.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Occured in Pushpin Clicked:\nError Message: " + ex.Message);
            }
        }

        private void nearRecordsGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler reads the existing selection and does not change it, so the row must be
            // selected before the right click.
            MyEntity item = nearRecordsGrid.SelectedItem as MyEntity;
            if (item == null)
            {
                MessageBox.Show("Please select the row first and then right click to open the record's form.");
            }
            else
                item.OpenForm();

        }

        /// <summary>
        /// Elements are matched by name ignoring case, and each entity element starts a new
        /// MyEntity that later address, fetchXml, condition, link, listitem and tooltip elements
        /// fill until the next entity. Attributes are read by position, not by name: first
        /// attribute, then next. The three counters reset per entity and always index the item just
        /// added, i.e. Count minus one. Such elements appearing before any entity leave entity
        /// null, and the exception ends parsing.
        /// </summary>
        private MyEntity[] GetMetadata(XmlReader reader)
        {
            List<MyEntity> list = new List<MyEntity>();
            MyEntity entity = null;
            int conditionCounter = 0;
            int linkCounter = 0;
            int listCounter = 0;
            try
            {
                // configuration
                // global setting 
                // entity
                //    etc..
                while (reader.Read())
                {
                    // Branches move the reader with ReadToFollowing or onto attributes, so later
                    // name checks in the same pass test the node the reader was moved to, not the
                    // element that started the pass.
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name.Equals("globalsettings", StringComparison.OrdinalIgnoreCase))
                        {
                            // ReadToFollowing searches the rest of the document, not just this
                            // element, so a missing child element is taken from wherever it next
                            // appears.
                            reader.ReadToFollowing("defaultMapLocation");
                            if (reader.MoveToFirstAttribute())
                            {
                                string location = reader.Value;
                                // Empty entries are dropped, e.g. "47.6,-122.3" gives
                                // Location(47.6, -122.3); fewer than two numbers throws and stops
                                // parsing through the catch below.
                                string[] coords = location.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                this.defaultMapLocation = new Location(double.Parse(coords[0]), double.Parse(coords[1]));
                            }
                            if (reader.MoveToNextAttribute())
                            {
                                // The second attribute of defaultMapLocation is taken as the zoom
                                // level.
                                this.defaultMapZoomLevel = double.Parse(reader.Value);
                            }

                            reader.ReadToFollowing("nearDistanceUnit");
                            if (reader.MoveToFirstAttribute())
                            {
                                // The match is exact and case-sensitive: only "miles" or "mile"
                                // keep miles, and any other value such as "Miles" sets the flag to
                                // false.
                                this.isNearDistanceInMiles = string.Equals("miles", reader.Value) || string.Equals("mile", reader.Value);
                            }
                        }
                        // start of an entity
                        if (reader.Name.Equals("entity", StringComparison.OrdinalIgnoreCase))
                        {
                            entity = new MyEntity();
                            conditionCounter = 0;
                            linkCounter = 0;
                            listCounter = 0;
                            // Added before its attributes are read, so a partly read entity still
                            // appears in the result if parsing fails.
                            list.Add(entity);
                            // query first attribute
                            if (reader.MoveToFirstAttribute())
                            {
                                // First attribute becomes EntityName, second EntityDisplayName,
                                // which also names the entity's filter panel.
                                entity.EntityName = reader.Value;
                            }
                            // query second attribute
                            if (reader.MoveToNextAttribute())
                            {
                                entity.EntityDisplayName = reader.Value;
                            }
                        }
                        // address
                        if (reader.Name.Equals("address", StringComparison.OrdinalIgnoreCase))
                        {
                            reader.ReadToFollowing("latitude");
                            if (reader.MoveToFirstAttribute())
                            {
                                // Latitude and longitude are stored as the attribute text,
                                // unparsed.
                                entity.Address.Latitude = reader.Value;
                            }
                            reader.ReadToFollowing("longitude");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.Address.Longitude = reader.Value;
                            }
                        }
                        // filters
                        if (reader.Name.Equals("filters", StringComparison.OrdinalIgnoreCase))
                        {
                        }
                        // fetchXml
                        if (reader.Name.Equals("fetchXml", StringComparison.OrdinalIgnoreCase))
                        {
                            // query rest of the xml
                            entity.FetchXml = reader.ReadInnerXml();
                        }
                        // condition
                        if (reader.Name.Equals("mapcondition", StringComparison.OrdinalIgnoreCase))
                        {
                            // The new Condition is at index conditionCounter; its Text is the
                            // first attribute, Expression is the following condition element's
                            // full XML including its own tags, and the value element's first and
                            // second attributes become Type and Value.
                            entity.Conditions.Add(new Condition());
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.Conditions[conditionCounter].Text = reader.Value;
                            }
                            reader.ReadToFollowing("condition");
                            entity.Conditions[conditionCounter].Expression = reader.ReadOuterXml();
                            reader.ReadToFollowing("value");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.Conditions[conditionCounter].Type = reader.Value;
                            }
                            if (reader.MoveToNextAttribute())
                            {
                                entity.Conditions[conditionCounter].Value = reader.Value;
                            }
                            conditionCounter++;
                        }
                        if (reader.Name.Equals("displaypanel", StringComparison.OrdinalIgnoreCase))
                        {
                        }
                        // links
                        if (reader.Name.Equals("links", StringComparison.OrdinalIgnoreCase))
                        { }
                        // listitems
                        if (reader.Name.Equals("lists", StringComparison.OrdinalIgnoreCase))
                        { }
                        if (reader.Name.Equals("link", StringComparison.OrdinalIgnoreCase))
                        {
                            // Same pattern as conditions: the first attribute is the link text and
                            // the next field element's first attribute is its FieldName, so a link
                            // without its own field takes the next one found later.
                            entity.Links.Add(new Link());
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.Links[linkCounter].Text = reader.Value;
                            }
                            reader.ReadToFollowing("field");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.Links[linkCounter].FieldName = reader.Value;
                            }
                            linkCounter++;
                        }
                        if (reader.Name.Equals("listitem", StringComparison.OrdinalIgnoreCase))
                        {
                            // Each list item pairs its first attribute as text with the first
                            // attribute of the next field element.
                            entity.ListItems.Add(new List());
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ListItems[listCounter].Text = reader.Value;
                            }
                            reader.ReadToFollowing("field");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ListItems[listCounter].FieldName = reader.Value;
                            }

                            listCounter++;
                        }
                        // Text, field, color and zoomlevel each come from the first attribute of
                        // the next element with that name; zoomlevel must parse as a double in the
                        // current culture or parsing stops.
                        if (reader.Name.Equals("tooltip", StringComparison.OrdinalIgnoreCase))
                        {
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ToolTip.Text = reader.Value;
                            }
                            reader.ReadToFollowing("field");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ToolTip.FieldName = reader.Value;
                            }
                            reader.ReadToFollowing("color");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ToolTip.Color = reader.Value;
                            }
                            reader.ReadToFollowing("zoomlevel");
                            if (reader.MoveToFirstAttribute())
                            {
                                entity.ToolTip.ZoomLevel = double.Parse(reader.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Parsing ends at the first error, yet the entities read so far are still returned
                // and loaded.
                MessageBox.Show("Exception Occured: " + e.Message);
            }
            return list.ToArray();
        }


    }
}
