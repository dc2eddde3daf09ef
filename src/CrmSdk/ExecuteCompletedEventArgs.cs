namespace BingMapBrowser.CrmSdk {
    using System;
    using BingMapBrowser.Data;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExecuteCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public ExecuteCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public OrganizationResponse Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((OrganizationResponse)(this.results[0]));
            }
        }
    }
}
