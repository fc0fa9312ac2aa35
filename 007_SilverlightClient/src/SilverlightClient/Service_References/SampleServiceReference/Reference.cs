namespace SilverlightClient.SampleServiceReference {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="", ConfigurationName="SampleServiceReference.SampleService")]
    public interface SampleService {

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/DoWork", ReplyAction="urn:SampleService/DoWorkResponse")]
        System.IAsyncResult BeginDoWork(System.AsyncCallback callback, object asyncState);

        void EndDoWork(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/GetCustomers", ReplyAction="urn:SampleService/GetCustomersResponse")]
        System.IAsyncResult BeginGetCustomers(System.AsyncCallback callback, object asyncState);

        System.Collections.ObjectModel.ObservableCollection<SilverlightClient.SampleServiceReference.Customer> EndGetCustomers(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/GetCountries", ReplyAction="urn:SampleService/GetCountriesResponse")]
        System.IAsyncResult BeginGetCountries(System.AsyncCallback callback, object asyncState);

        System.Collections.ObjectModel.ObservableCollection<string> EndGetCountries(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/DeleteCustomer", ReplyAction="urn:SampleService/DeleteCustomerResponse")]
        System.IAsyncResult BeginDeleteCustomer(SilverlightClient.SampleServiceReference.Customer customer, System.AsyncCallback callback, object asyncState);

        void EndDeleteCustomer(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/AddCustomer", ReplyAction="urn:SampleService/AddCustomerResponse")]
        System.IAsyncResult BeginAddCustomer(SilverlightClient.SampleServiceReference.Customer customer, System.AsyncCallback callback, object asyncState);

        void EndAddCustomer(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="urn:SampleService/UpdateCustomer", ReplyAction="urn:SampleService/UpdateCustomerResponse")]
        System.IAsyncResult BeginUpdateCustomer(int customerID, SilverlightClient.SampleServiceReference.Customer customer, System.AsyncCallback callback, object asyncState);

        void EndUpdateCustomer(System.IAsyncResult result);
    }
}
