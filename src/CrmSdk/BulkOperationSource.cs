namespace BingMapBrowser.CrmSdk
{
    using System.Runtime.Serialization;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="BulkOperationSource", Namespace="http://schemas.microsoft.com/crm/2011/Contracts")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum BulkOperationSource
    {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QuickCampaign = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CampaignActivity = 1,
    }
}
