/*
 * View model that loads records through an IEntityDataService supplied by MEF. It narrows them to
 * the records within a given distance of a clicked map point. QueryEntity stores the entity
 * metadata and passes it to the service. The service reports results through its RecordsChanged
 * event, which replaces AllRecords and rebuilds NearRecords. GetNearRecords measures great-circle
 * distance in kilometres with the haversine formula, and raises change notifications so that bound
 * views update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using BingMapBrowser.Data;
using System.Windows;
using Microsoft.Maps.MapControl;

namespace BingMapBrowser.ViewModel
{
    public class EntityViewModel : ViewModelBase
    {
        IEntityDataService service;
        [Import(typeof(IEntityDataService))]
        public IEntityDataService Service
        {
            get { return service; }
            set { service = value; }
        }

        private System.Collections.ObjectModel.ObservableCollection<MyEntity> metadata;
        public System.Collections.ObjectModel.ObservableCollection<MyEntity> Metadata
        {
            get { return metadata; }
            set
            {
                metadata = value;
            }
        }

        private IEnumerable<MyEntity> allRecords;
        public IEnumerable<MyEntity> AllRecords
        {
            get { return allRecords; }
            set
            {
                allRecords = value;
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<MyEntity> nearRecords;
        public System.Collections.ObjectModel.ObservableCollection<MyEntity> NearRecords
        {
            get { return nearRecords; }
            set
            {
                nearRecords = value;
            }
        }

        Location clickedLocation;
        public Location ClickedLocation
        {
            get { return clickedLocation; }
            set { clickedLocation = value; }
        }

        /// <summary>
        /// SatisfyImports must run first: it fills Service through the Import attribute, and the
        /// next line subscribes to an event on that service.
        /// </summary>
        public EntityViewModel()
        {
            //Get all the routed data sources via MEF.
            System.ComponentModel.Composition.CompositionInitializer.SatisfyImports(this);

            //Handle the Service handler for Query completed.
            Service.RecordsChanged += new Action<IEnumerable<MyEntity>>(Service_RecordsChanged);
        }

        /// <summary>
        /// Obtains a enumerable collection of result databaseObjects
        /// and pass it on to the listeners.
        /// </summary>
        /// <param name="obj"></param>
        void Service_RecordsChanged(IEnumerable<MyEntity> obj)
        {
            // Each result set replaces the previous one. Rebuilding with distance 0 puts every
            // record into NearRecords, with no distance filter.
            AllRecords = obj;
            OnPropertyChanged("AllRecords");
            GetNearRecords(0, true);
        }

        public void QueryEntity(MyEntity[] metadata)
        {
            // The array is kept as an ObservableCollection, so the parameterless overload can
            // later run the same query again.
            this.Metadata = new System.Collections.ObjectModel.ObservableCollection<MyEntity>(metadata);
            Service.QueryData(Metadata);
        }

        public void QueryEntity()
        {
            if (Metadata == null) { MessageBox.Show("Metadata of Entities is not set yet."); return; }
            Service.QueryData(Metadata);
        }

        public void GetNearRecords(double distance, bool isNearDistanceInMiles)
        {
            // GetDistBetweenLocations returns kilometres, so a distance in miles is converted
            // first. For example, 10 miles becomes 16.0934 km.
            if (isNearDistanceInMiles) { distance *= 1.60934; }
            // The existing collection is cleared rather than replaced, so views bound to it keep
            // the same instance.
            if (NearRecords == null)
            {
                NearRecords = new System.Collections.ObjectModel.ObservableCollection<MyEntity>();
            }
            else
            {
                NearRecords.Clear();
            }

            try
            {
                // If AllRecords has not been set yet, this loop throws, and the catch below
                // reports the error in a message box.
                foreach (MyEntity entity in AllRecords)
                {
                    // With no clicked point, or with a distance of 0, every record is added.
                    // Otherwise a record is kept when its Address.Location lies within the
                    // distance, boundary included.
                    if (ClickedLocation != null && distance != 0)
                    {
                        double dist = GetDistBetweenLocations(ClickedLocation, entity.Address.Location);
                        if (dist <= distance)
                        {
                            NearRecords.Add(entity);
                        }
                    }
                    else { NearRecords.Add(entity); }
                }

                OnPropertyChanged("NearRecords");
            }
            catch (Exception exp) { MessageBox.Show("Error occured while retrieving Near records. Exception: " + exp.Message); }
        }

        /// <summary>
        /// Haversine distance in kilometres. Example: two points one degree of latitude apart on
        /// the same meridian give dLat 0.017453 rad, a 7.615e-5, c about 0.017453, so d is about
        /// 111.19 km.
        /// </summary>
        private double GetDistBetweenLocations(Location loc1, Location loc2)
        {
            try
            {
                // Mean Earth radius in kilometres; it sets the unit of the result.
                double R = 6371; // Radius of the earth in km
                Location p1 = new Location(GetRadianValue(loc1.Latitude), GetRadianValue(loc1.Longitude));
                Location p2 = new Location(GetRadianValue(loc2.Latitude), GetRadianValue(loc2.Longitude));
                double dLat = p2.Latitude - p1.Latitude;
                double dLon = p2.Longitude - p1.Longitude;
                double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(p1.Latitude) * Math.Cos(p2.Latitude) *
                Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
                // Atan2 of sqrt(a) and sqrt(1-a) gives the central angle in radians.
                double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
                double d = R * c;
                return d;
            }
            catch (Exception exp) { MessageBox.Show("Exception occured while calculating distance between locations. Exception: " + exp.Message); return double.MaxValue; }
        }

        /// <summary>
        /// Converts degrees to radians, for example 180 to pi, because Math.Sin and Math.Cos expect
        /// radians.
        /// </summary>
        private double GetRadianValue(double deg)
        {
            return deg * Math.PI / 180;
        }
    }
}
