namespace BingMapBrowser.CrmSdk {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// Represents a collection of key value pairs comprised of unique string Key names and unique object properties.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="AttributeCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringanyType")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class AttributeCollection : System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.KeyValuePair<string, object>> {
        
    }

    /// <summary>
    /// Represents a collection of key value pairs comprised of unique string Key names and unique formatted property strings.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="FormattedValueCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfstringstring")]
    public class FormattedValueCollection : System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.KeyValuePair<string, string>> {
        
    }

    /// <summary>
    /// Represents a collection of key value pairs having related entities; comprised of unique relationship (key) and the entity collection (value) together.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="RelatedEntityCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts", ItemName="KeyValuePairOfRelationshipEntityCollectionX_PsK4FkN")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RelatedEntityCollection : System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.KeyValuePair<Relationship, EntityCollection>> {
        
    }

    /// <summary>
    /// Enables you to create a container for financial values.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Money", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Money : object, System.ComponentModel.INotifyPropertyChanged {
        
        private decimal ValueField;

        /// <summary>
        /// Indicates the value of the monetary parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The object that enables you to use special attributes that are able to contain a reference to an entity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityReference", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class EntityReference : object, System.ComponentModel.INotifyPropertyChanged {
        
        private System.Guid IdField;
        
        private string LogicalNameField;
        
        private string NameField;

        /// <summary>
        /// Indicates the ID for the entity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Id {
            get {
                return this.IdField;
            }
            set {
                if ((this.IdField.Equals(value) != true)) {
                    this.IdField = value;
                    this.RaisePropertyChanged("Id");
                }
            }
        }
        
        /// <summary>
        /// Indicates the logical name of the entity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LogicalName {
            get {
                return this.LogicalNameField;
            }
            set {
                if ((object.ReferenceEquals(this.LogicalNameField, value) != true)) {
                    this.LogicalNameField = value;
                    this.RaisePropertyChanged("LogicalName");
                }
            }
        }
        
        /// <summary>
        /// The Name property is a special attribute that is used when displaying an entity's data. The Name property is one of the mechanisms used to uniquely identify an entity, the other is the Primary Key field.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Represents one of a set of predefined values that are presented to users.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="OptionSetValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class OptionSetValue : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int ValueField;

        /// <summary>
        /// Indicates the value of the property that represents the selected option for a particular attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Value {
            get {
                return this.ValueField;
            }
            set {
                if ((this.ValueField.Equals(value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace BingMapBrowser.CrmSdk {
    using System.Runtime.Serialization;


    [System.Runtime.Serialization.DataContractAttribute(Name="QueryBase", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FetchExpression))]
    public class QueryBase : object, System.ComponentModel.INotifyPropertyChanged {

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// A query in FetchXML.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="FetchExpression", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public class FetchExpression : QueryBase {

        private string QueryField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Query {
            get {
                return this.QueryField;
            }
            set {
                if ((object.ReferenceEquals(this.QueryField, value) != true)) {
                    this.QueryField = value;
                    this.RaisePropertyChanged("Query");
                }
            }
        }
    }

    /// <summary>
    /// The records that a query returned, with the logical name of their entity.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="EntityCollection", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public class EntityCollection : object, System.ComponentModel.INotifyPropertyChanged {

        private System.Collections.ObjectModel.ObservableCollection<Entity> EntitiesField;

        private string EntityNameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<Entity> Entities {
            get {
                return this.EntitiesField;
            }
            set {
                if ((object.ReferenceEquals(this.EntitiesField, value) != true)) {
                    this.EntitiesField = value;
                    this.RaisePropertyChanged("Entities");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EntityName {
            get {
                return this.EntityNameField;
            }
            set {
                if ((object.ReferenceEquals(this.EntityNameField, value) != true)) {
                    this.EntityNameField = value;
                    this.RaisePropertyChanged("EntityName");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The value of an attribute of a linked entity, returned under its alias.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="AliasedValue", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public class AliasedValue : object, System.ComponentModel.INotifyPropertyChanged {

        private object ValueField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public object Value {
            get {
                return this.ValueField;
            }
            set {
                if ((object.ReferenceEquals(this.ValueField, value) != true)) {
                    this.ValueField = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="Relationship", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public class Relationship : object {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="OrganizationResponse", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public class OrganizationResponse : object {
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="EntityState", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    public enum EntityState : int {

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Unchanged = 0,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Created = 1,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        Changed = 2,
    }
}
