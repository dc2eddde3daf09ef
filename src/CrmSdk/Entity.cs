namespace BingMapBrowser.CrmSdk {
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Collections.Generic;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="Entity", Namespace="http://schemas.microsoft.com/xrm/2011/Contracts")]
    [DebuggerStepThroughAttribute()]
    public class Entity : object, System.ComponentModel.INotifyPropertyChanged {
        
        private AttributeCollection AttributesField;
        
        private System.Nullable<EntityState> EntityStateField;
        
        private FormattedValueCollection FormattedValuesField;
        
        private System.Guid IdField;
        
        private string LogicalNameField;
        
        private RelatedEntityCollection RelatedEntitiesField;
        
        public Entity() {
            this.FormattedValuesField = new FormattedValueCollection();
            this.RelatedEntitiesField = new RelatedEntityCollection();
        }



        public T GetAttributeValue<T>(string attributeLogicalName)
        {
            if (null == this.Attributes)
            {
                this.Attributes = new AttributeCollection();
            }

            object value;
            if (CollectionExtensions.TryGetValue<string, object>(this.Attributes, attributeLogicalName, out value))
            {
                return (T)value;
            }

            return default(T);
        }

        public object this[string attributeName]
        {
            get
            {
                if (null == this.Attributes)
                {
                    this.Attributes = new AttributeCollection();
                }


                return CollectionExtensions.GetItem<string, object>(this.Attributes, attributeName);
            }
            set
            {
                if (null == this.Attributes)
                {
                    this.Attributes = new AttributeCollection();
                }

                CollectionExtensions.SetItem<string, object>(this.Attributes, attributeName, value);
            }
        }


        [DataMemberAttribute()]
        public AttributeCollection Attributes {
            get {
                return this.AttributesField;
            }
            set {
                if ((object.ReferenceEquals(this.AttributesField, value) != true)) {
                    this.AttributesField = value;
                    this.RaisePropertyChanged("Attributes");
                }
            }
        }
        
        [DataMemberAttribute()]
        public System.Nullable<EntityState> EntityState {
            get {
                return this.EntityStateField;
            }
            set {
                if ((this.EntityStateField.Equals(value) != true)) {
                    this.EntityStateField = value;
                    this.RaisePropertyChanged("EntityState");
                }
            }
        }
        
        [DataMemberAttribute()]
        public FormattedValueCollection FormattedValues {
            get {
                return this.FormattedValuesField;
            }
            set {
                if ((object.ReferenceEquals(this.FormattedValuesField, value) != true)) {
                    this.FormattedValuesField = value;
                    this.RaisePropertyChanged("FormattedValues");
                }
            }
        }
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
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
        
        [DataMemberAttribute()]
        public RelatedEntityCollection RelatedEntities {
            get {
                return this.RelatedEntitiesField;
            }
            set {
                if ((object.ReferenceEquals(this.RelatedEntitiesField, value) != true)) {
                    this.RelatedEntitiesField = value;
                    this.RaisePropertyChanged("RelatedEntities");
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
