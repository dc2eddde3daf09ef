/*
 * Runs one fetch query per configured entity against the organization service and turns the
 * returned rows into MyEntity records with a map location and link, list and tooltip values. The
 * public QueryData resets state, then the private overload builds FetchXML from the entity's
 * template and conditions, tags a fresh client with the entity's display name and starts an async
 * retrieve. Each completion handler checks that its client belongs to the current batch, adds one
 * record per row and raises RecordsChanged with the whole accumulated collection, so subscribers
 * hear once per completed reply.
 */
namespace BingMapBrowser.Data
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Xml.Serialization;
    using System;
    using Microsoft.Maps.MapControl;
    using BingMapBrowser.CrmSdk;

    /// <summary>
    /// Exported through MEF under the IEntityDataService contract.
    /// </summary>
    [Export(typeof(IEntityDataService))]
    public class EntityDataService : IEntityDataService
    {
        /// <summary>
        /// Metadata passed to the latest public QueryData call; the completion handler clones
        /// records from it.
        /// </summary>
        ObservableCollection<MyEntity> TempMetadata;

        ObservableCollection<MyEntity> Records = new ObservableCollection<MyEntity>();

        // The clients of the latest QueryData call; replies to an earlier call are dropped.
        List<MyOrganizationServiceClient> Clients = new List<MyOrganizationServiceClient>();

        public void QueryData(ObservableCollection<MyEntity> metadata)
        {
            this.TempMetadata = metadata;
            // Results and outstanding replies from the previous call are dropped before new
            // queries are issued.
            this.Records.Clear();
            this.Clients.Clear();
            foreach (var entity in metadata)
            {
                this.QueryData(entity);
            }
        }

        /// <summary>
        /// One client per entity, so concurrent replies stay separate and each carries its own
        /// display name.
        /// </summary>
        void QueryData(MyEntity entity)
        {
            var query = new FetchExpression();
            query.Query = GetFetchXml(entity);
            var svc = SilverlightUtility.GetSoapService() as MyOrganizationServiceClient;
            // The display name rides on the client so the handler can pick which metadata entry to
            // clone without a lookup table.
            svc.EntityDisplayName = entity.EntityDisplayName;
            this.Clients.Add(svc);
            svc.RetrieveMultipleCompleted+=new EventHandler<RetrieveMultipleCompletedEventArgs>(svc_RetrieveMultipleCompleted);
            svc.RetrieveMultipleAsync(query);
        }

        public void svc_RetrieveMultipleCompleted(object sender, RetrieveMultipleCompletedEventArgs e)
        {
            // Membership is checked by reference against the current batch only.
            if (!this.Clients.Contains(sender as MyOrganizationServiceClient)) return;
            try
            {
                if (e.Error == null)
                {
                	SilverlightUtility.Trace("Count: " + e.Result.Entities.Count);
                    
                    var svc = sender as MyOrganizationServiceClient;
                    var tempDisplayName = svc.EntityDisplayName;
                    foreach (var item in e.Result.Entities)
                    {
                        // Each row gets a record from CreateClone, using the client's display name
                        // and the stored metadata.
                        var record = MyEntity.CreateClone(tempDisplayName, this.TempMetadata);
                        record.EntityName = e.Result.EntityName;
                        record.RecordId = item.Id;
                        
                        // A missing coordinate attribute reads as "0", giving 0 for that
                        // coordinate; non-numeric text makes double.Parse throw, which the catch
                        // below reports. Rows after it in this reply are skipped, records already
                        // added stay, and RecordsChanged is not raised.
                        record.Address.Location = new Location(double.Parse(GetAttribute(item, record.Address.Latitude)),
                                                               double.Parse(GetAttribute(item, record.Address.Longitude)));
						foreach (var lnk in record.Links)
					    {
					        lnk.Value = GetAttribute(item, lnk.FieldName);
					    }
					    
					     foreach (var lst in record.ListItems)
					    {
					        lst.Value = GetAttribute(item, lst.FieldName);
					    }
					    
						record.ToolTip.Value = GetAttribute(item, record.ToolTip.FieldName);

                        this.Records.Add(record);
                    }
                    if (this.RecordsChanged != null)
                    {
                        // Passes the full collection, including records from other replies in the
                        // batch.
                        this.RecordsChanged(this.Records);
                    }
                }
                else
                    MessageBox.Show("Error in retrieve multiple: " + e.Error.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception Occured in RetrieveMultipleCompeted event.\nErrorMessage: " + ex.Message);
            }
        }

        #region IEntityDataService Members

        public event Action<IEnumerable<MyEntity>> RecordsChanged;

        #endregion

        /// <summary>
        /// Coordinates and the tooltip field are added even when empty, while blank link and list
        /// field names are skipped; duplicates are kept.
        /// </summary>
        private static ObservableCollection<string> GetAllRequiredColumns(MyEntity entity)
        {
            var ret = new ObservableCollection<string>();
            ret.Add(entity.Address.Latitude);
            ret.Add(entity.Address.Longitude);
            foreach (var lnk in entity.Links)
            {
                if (!string.IsNullOrEmpty(lnk.FieldName))
                    ret.Add(lnk.FieldName);
            }
            foreach (var lst in entity.ListItems)
            {
                if (!string.IsNullOrEmpty(lst.FieldName))
                    ret.Add(lst.FieldName);
            }
            ret.Add(entity.ToolTip.FieldName);
            return ret;
        }

        /// <summary>
        /// Builds one value per condition in order, so condition i fills {i} in the template. An
        /// empty condition value yields an empty string, dropping that condition; for a template
        /// with &lt;filter&gt;{0}&lt;/filter&gt;, the result is &lt;filter&gt;&lt;/filter&gt;.
        /// </summary>
        static string GetFetchXml(MyEntity entity)
        {
            var fetchXml = entity.FetchXml;
            List<string> values = new List<string>();
            foreach (var cond in entity.Conditions)
            {
                if (string.IsNullOrEmpty(cond.Value))
                {
                    values.Add(string.Empty);
                }
                else
                {
                    // The condition's Expression holds a {0} for the escaped value. For example,
                    // the value a<b becomes a&lt;b inside the expression.
                    var exp = string.Format(cond.Expression, EscapeXml(cond.Value));

                    values.Add(exp);
                }
            }

            // string.Format throws if the template has unpaired braces or refers to an index
            // beyond the number of conditions.
            fetchXml = string.Format(fetchXml, values.ToArray());

            return fetchXml;
        }

        static string EscapeXml(string value)
        {
            // Ampersands are replaced first so the entities added by later replacements are not
            // escaped again; "<" becomes "&lt;", not "&amp;lt;".
            return value.Replace("&", "&amp;")
                        .Replace("<", "&lt;")
                        .Replace(">", "&gt;")
                        .Replace("\"", "&quot;")
                        .Replace("'", "&apos;");
        }

        /// <summary>
        /// Attribute names match case-insensitively and the first match wins; a missing attribute
        /// or any exception while reading yields "0".
        /// </summary>
        static string GetAttribute(Entity entity, string attributeName)
        {
            try
            {
                foreach (var item in entity.Attributes)
                {
                    if (item.Key.Equals(attributeName, StringComparison.OrdinalIgnoreCase))
                    {
                        return GetAttributeActualValue(item.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error Occured in GetAttribute: " + ex.Message);
            }
            return "0";
        }

        /// <summary>
        /// Entity references show their Name, falling back to LogicalName; aliased values are
        /// unwrapped recursively; money and option sets give their numeric value. A null attr
        /// reaches attr.ToString() and throws, which GetAttribute catches and turns into "0".
        /// </summary>
        static string GetAttributeActualValue(object attr)
        {
            if (attr as EntityReference != null)
            {
                var eRef = (EntityReference)attr;
                return string.IsNullOrEmpty(eRef.Name) ? eRef.LogicalName : eRef.Name;
            }
            else if (attr as AliasedValue != null)
            {
                var avalue = (AliasedValue)attr;
                return GetAttributeActualValue(avalue.Value);
            }
            else if (attr as Money != null)
            {
                var m = (Money)attr;
                return m == null ? "0" : m.Value.ToString();
            }
            else if (attr as OptionSetValue != null)
            {
                var o = (OptionSetValue)attr;
                return o.Value == 0 ? "0" : o.Value.ToString();
            }
            else
                return attr.ToString();
        }

        static void ShowAllRetrieveAttributes(Entity entity)
        {
            foreach (var att in entity.Attributes)
            {

            }
        }
    }
}
