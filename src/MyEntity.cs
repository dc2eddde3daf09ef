/*
 * Describes one entity or record to be shown on the map. It carries names and a FetchXml string,
 * an Address, filter Conditions, Links, ListItems, a ToolTip, and the record's Guid. The Address,
 * the three lists and the ToolTip are created on first read, so callers can add to them or set
 * their members without checking for null. CreateClone builds a fresh MyEntity from a template,
 * found either directly or by display name. OpenForm opens the record's form page in a new browser
 * window, built from EntityName and RecordId.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maps.MapControl;

namespace BingMapBrowser
{
    public class MyEntity
    {
        string entityName;
        public string EntityName
        {
            get { return entityName; }
            set { entityName = value; }
        }

        string entityDisplayName;
        public string EntityDisplayName
        {
            get {  return entityDisplayName; }
            set { entityDisplayName = value; }
        }

        string fetchXml;
        public string FetchXml
        {
            get { return fetchXml; }
            set { fetchXml = value; }
        }

        private Address address;
        public Address Address
        {
            get
            {
                if (address == null)
                {
                    address = new Address();
                    return address;
                }
                else
                {
                    return address;
                }
            }
            set
            {
                address = value;
            }
        }

        /// <summary>
        /// Like the other lazy getters here, this one creates and stores an empty list on first
        /// read, so Add calls on a new MyEntity always work.
        /// </summary>
        private List<Condition> conditions;
        public List<Condition> Conditions
        {
            get
            {
                if (conditions == null) { conditions = new List<Condition>(); return conditions; }
                else { return conditions; }
            }
            set { conditions = value; }
        }

        private List<Link> links;
        public List<Link> Links
        {
            get
            {
                if (links == null)
                {
                    links = new List<Link>();
                    return links;
                }
                else
                {
                    return links;
                }
            }
            set { links = value; }
        }

        private List<List> listItems;
        public List<List> ListItems
        {
            get {
                if (listItems == null)
                {
                    listItems = new List<List>();
                    return listItems;
                }
                else
                {
                    return listItems;
                }
            }
            set { listItems = value; }
        }

        private ToolTip toolTip;
        public ToolTip ToolTip
        {
            get
            {
                if (toolTip == null)
                {
                    toolTip = new ToolTip();
                    return toolTip;
                }
                else
                {
                    return toolTip;
                }
            }
            set { toolTip = value; }
        }

        Guid recordId;
        public Guid RecordId
        {
            get
            {
                return recordId;
            }
            set
            {
                recordId = value;
            }
        }

        /// <summary>
        /// Shows each configured value in its own message box, in a fixed order: name, coordinates,
        /// filters, links, list items, tooltip. Any exception stops the sequence and is reported in
        /// one final box.
        /// </summary>
        public void ShowMe()
        {
            try
            {
                System.Windows.MessageBox.Show("Start: " + this.EntityName);
                System.Windows.MessageBox.Show(this.Address.Latitude);
                System.Windows.MessageBox.Show(this.Address.Longitude);

                System.Windows.MessageBox.Show("FILTERS");
                foreach (Condition condition in this.Conditions)
                {
                    System.Windows.MessageBox.Show(condition.Text);
                    System.Windows.MessageBox.Show(condition.Type);
                    System.Windows.MessageBox.Show(condition.Expression);
                    System.Windows.MessageBox.Show(condition.Value);
                }

                System.Windows.MessageBox.Show("LINKS");
                foreach (Link link in this.Links)
                {
                    System.Windows.MessageBox.Show(link.Text);
                    System.Windows.MessageBox.Show(link.FieldName);
                }

                System.Windows.MessageBox.Show("LISTITEMS");
                foreach (List item in this.ListItems)
                {
                    // List items with empty Text are skipped here, while links and conditions are
                    // shown even when they are empty.
                    if (!string.IsNullOrEmpty(item.Text))
                    {
                        System.Windows.MessageBox.Show(item.Text);
                        System.Windows.MessageBox.Show(item.FieldName);
                    }
                }

                System.Windows.MessageBox.Show("TOOLTIP");
                System.Windows.MessageBox.Show(this.ToolTip.Text);
                System.Windows.MessageBox.Show(this.ToolTip.FieldName);
                System.Windows.MessageBox.Show(this.ToolTip.Color);
            }
            catch (Exception exp)
            {
                System.Windows.MessageBox.Show("Exception Occured in ShowMe: " + exp.Message);
            }
        }

        /// <summary>
        /// Copies the names, the coordinate strings, every condition, link and list item, and all
        /// five tooltip values into new objects. FetchXml, RecordId and Address.Location stay at
        /// their defaults on the copy.
        /// </summary>
        public static MyEntity CreateClone(MyEntity fromEntity)
        {
            // A null template gives a null result; the by-name overload relies on this when it
            // finds no match.
            if (fromEntity == null) return null;

            MyEntity theEntity = new MyEntity();
            theEntity.EntityName = fromEntity.EntityName;
            theEntity.EntityDisplayName = fromEntity.EntityDisplayName;
            theEntity.Address.Latitude = fromEntity.Address.Latitude;
            theEntity.Address.Longitude = fromEntity.Address.Longitude;

            // Each new item is appended before its fields are set, so idx always points at the
            // item just added. This holds because the lists on a new MyEntity start empty.
            int idx = 0;
            foreach (Condition condition in fromEntity.Conditions)
            {
                theEntity.Conditions.Add(new Condition());
                theEntity.Conditions[idx].Expression = condition.Expression;
                theEntity.Conditions[idx].Text = condition.Text;
                theEntity.Conditions[idx].Type = condition.Type;
                theEntity.Conditions[idx].Value = condition.Value;
                idx++;
            }

            idx = 0;
            foreach (Link link in fromEntity.Links)
            {
                theEntity.Links.Add(new Link());
                theEntity.Links[idx].FieldName = link.FieldName;
                theEntity.Links[idx].Text = link.Text;
                theEntity.Links[idx].Value = link.Value;

                idx++;
            }

            idx = 0;
            foreach (List item in fromEntity.ListItems)
            {
                theEntity.ListItems.Add(new List());
                theEntity.ListItems[idx].FieldName = item.FieldName;
                theEntity.ListItems[idx].Text = item.Text;
                theEntity.ListItems[idx].Value = item.Value;

                idx++;
            }

            //Tooltip
            theEntity.ToolTip.FieldName = fromEntity.ToolTip.FieldName;
            theEntity.ToolTip.Text = fromEntity.ToolTip.Text;
            theEntity.ToolTip.Value = fromEntity.ToolTip.Value;
            theEntity.ToolTip.Color = fromEntity.ToolTip.Color;

            theEntity.ToolTip.ZoomLevel = fromEntity.ToolTip.ZoomLevel;
            return theEntity;
        }

        /// <summary>
        /// Searches metadata by display name, ignoring case, and clones the match. The loop does
        /// not stop at the first hit, so if several entries match, the last one is used. If none
        /// match, the result is null.
        /// </summary>
        public static MyEntity CreateClone(string entityDisplayName, System.Collections.ObjectModel.ObservableCollection<MyEntity> metadata)
        {
            MyEntity foundEntity = null;
            foreach (MyEntity entity in metadata)
            {
                if (entity.EntityDisplayName.Equals(entityDisplayName, StringComparison.OrdinalIgnoreCase))
                {
                    foundEntity = entity;
                }
            }
            return CreateClone(foundEntity);
        }

        public void OpenForm()
        {
            string formUrl = GetFormUrl();

            // Opens the form in a new window of 800 by 800 pixels, with scrollbars and resizing
            // allowed and the browser toolbars turned off.
            System.Windows.Browser.HtmlPage.Window.Navigate(new Uri(formUrl), "_blank", "directories=no,fullscreen=no,menubar=no,resizable=yes,scrollbars=yes,status=no,titlebar=no,toolbar=no,height=800,width=800");
        }

        /// <summary>
        /// Construct and return the url of the entity to be shown.
        /// </summary>
        /// <returns></returns>
        private string GetFormUrl()
        {
            Uri serverUrl = SilverlightUtility.GetServerBaseUrl();
            
            // The path keeps the {0} and {1} placeholders through the combine step, and
            // string.Format fills them on the next line.
            string fullUrl = SilverlightUtility.CombineUrl(serverUrl, "main.aspx?etn={0}&id={1}&pagetype=entityrecord").ToString();
            // For example, EntityName account and a RecordId Guid give etn=account&id= followed by
            // the Guid in its default hyphenated form.
            fullUrl = string.Format(fullUrl, EntityName, RecordId);
            return fullUrl;
        }
    }
}
