/*
 * Code-behind for the view of one record, whose DataContext is a MyEntity. A link button opens its
 * bound Link's Value in a new browser window, and the record button opens the entity's form
 * through MyEntity.OpenForm.
 */
using System;
using System.Windows;
using System.Windows.Controls;
namespace BingMapBrowser
{
    public partial class RecordView : UserControl
    {

        public RecordView()
        {
            InitializeComponent();
        }

        private void link_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                LinkViewButton theButton = sender as LinkViewButton;
                Link theLink = theButton.DataContext as Link;

                if (theButton == null) return;

                // An empty value, or the string 0, is treated as having no link: the user is told
                // instead of being sent anywhere.
                if (string.IsNullOrEmpty(theLink.Value) || theLink.Value.Equals("0"))
                {
                     MessageBox.Show("Field " + theButton.Content.ToString() + " is empty.");
                    return;
                }

                System.Windows.Browser.HtmlPage.Window.Navigate(new Uri(theLink.Value), "_blank");
            }
            catch (Exception exp)
            {
                MessageBox.Show("Exception Occured while clicking the link.\nError Message: " + exp.Message);
            }
        }

        /// <summary>
        /// Assumes the view is bound to a MyEntity, because OpenForm needs its EntityName and
        /// RecordId.
        /// </summary>
        private void LinkViewButton_Click(object sender, RoutedEventArgs e)
        {
            MyEntity entity = this.DataContext as MyEntity;
            entity.OpenForm();
        }
    }
}
