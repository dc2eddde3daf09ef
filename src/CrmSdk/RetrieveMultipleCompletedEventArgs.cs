/*
 * Carries a RetrieveMultiple outcome to the completion event: the entity collection in the first
 * result slot, or the error, which Result rethrows through RaiseExceptionIfNecessary before it
 * reads the slot.
 */
namespace BingMapBrowser.CrmSdk {
    using System;
    using System.ComponentModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class RetrieveMultipleCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;
        
        public RetrieveMultipleCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public EntityCollection Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((EntityCollection)(this.results[0]));
            }
        }
    }
}
