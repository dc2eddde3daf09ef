namespace BingMapBrowser.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Queries the records of every entity in the metadata; RecordsChanged hands on the records
    /// received so far after each response.
    /// </summary>
    public interface IEntityDataService
    {
        void QueryData(ObservableCollection<MyEntity> metadata);

        event Action<IEnumerable<MyEntity>> RecordsChanged;
    }
}
