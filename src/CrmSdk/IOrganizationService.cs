/*
 * Declares the organization service's RetrieveMultiple operation as a WCF contract, and a client
 * that calls it either as a task or in the event-based style. RetrieveMultipleAsync runs the
 * channel call on the thread pool. It then posts the outcome back through the synchronization
 * context captured when the call was made, where RetrieveMultipleCompleted receives the entity
 * collection or the fault.
 */
namespace BingMapBrowser.CrmSdk {
    using System;
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Threading.Tasks;


    /// <summary>
    /// The known types let the serializer send a FetchExpression where the contract names
    /// QueryBase, and read these types back as attribute values.
    /// </summary>
    [ServiceContractAttribute(Namespace="http://schemas.microsoft.com/xrm/2011/Contracts/Services", ConfigurationName="IOrganizationService")]
    [ServiceKnownTypeAttribute(typeof(FetchExpression))]
    [ServiceKnownTypeAttribute(typeof(AliasedValue))]
    [ServiceKnownTypeAttribute(typeof(EntityReference))]
    [ServiceKnownTypeAttribute(typeof(Money))]
    [ServiceKnownTypeAttribute(typeof(OptionSetValue))]
    public interface IOrganizationService {

        [OperationContractAttribute(Action="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/RetrieveMultiple", ReplyAction="http://schemas.microsoft.com/xrm/2011/Contracts/Services/IOrganizationService/RetrieveMultipleResponse")]
        Task<EntityCollection> RetrieveMultiple(QueryBase query);
    }

    /// <summary>
    /// The organization service over SOAP. RetrieveMultipleAsync raises RetrieveMultipleCompleted on
    /// the thread that made the call.
    /// </summary>
    public class MyOrganizationServiceClient : ClientBase<IOrganizationService>, IOrganizationService {

        public MyOrganizationServiceClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// The display name of the entity whose records this client retrieves.
        /// </summary>
        public string EntityDisplayName { get; set; }

        public event EventHandler<RetrieveMultipleCompletedEventArgs> RetrieveMultipleCompleted;

        public Task<EntityCollection> RetrieveMultiple(QueryBase query) {
            return this.Channel.RetrieveMultiple(query);
        }

        public void RetrieveMultipleAsync(QueryBase query) {
            // This is captured on the calling thread, so the completion is posted to that thread's
            // synchronization context, such as the UI thread.
            AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
            Task.Run(() => this.RetrieveMultiple(query)).ContinueWith(task => operation.PostOperationCompleted(state => {
                if ((this.RetrieveMultipleCompleted != null)) {
                    // A fault puts null in the result slot and the task's first inner exception in
                    // the error, so reading Result then throws.
                    this.RetrieveMultipleCompleted(this, new RetrieveMultipleCompletedEventArgs(new object[] { task.IsFaulted ? null : task.Result }, task.IsFaulted ? task.Exception.InnerException : null, false, null));
                }
            }, null));
        }
    }
}
