/*
 * Exposes a WCF service that lists, adds, deletes and updates customers held in memory, next to a
 * page class whose load handler is empty. Each service operation forwards to one static
 * FakeDatabase instance, so all callers share the same list for the life of the application
 * domain, and changes are lost on restart. That list starts with three seeded customers.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace SilverlightClient.Web {
    public partial class _Default : Page {
        protected void Page_Load(object sender, EventArgs e) {

        }
    }
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceContract(Namespace="")]
    
    public class SampleService {
        /// <summary>
        /// Static so the data outlives each service instance; it is created once, when the class is
        /// first used.
        /// </summary>
        private static FakeDatabase database = new FakeDatabase();
    
        [OperationContract]
        public void DoWork() {
        }

        [OperationContract]
        public List<Customer> GetCustomers() {
            // Hands back the database's own list rather than a copy.
            return database.GetAllRecords();
        }

        [OperationContract]
        public List<String> GetCountries() {
            // A fixed list whose three values match the countries of the seeded customers.
            List<String> countries = new List<String>();
            countries.Add("USA");
            countries.Add("Belgium");
            countries.Add("Canada");
            return countries;
        }

        [OperationContract]
        public void DeleteCustomer(Customer customer) {
            database.DeleteRecord(customer);
        }

        [OperationContract]
        public void AddCustomer(Customer customer) {
            database.AddRecord(customer);
        }

        [OperationContract]
        public void UpdateCustomer(int customerID, Customer customer) {
            database.UpdateRecord(customerID, customer);   
        }

    }
    public class Customer {  
        public int CustomerID { get; set; }  
        public String Name { get; set; }  
        public string Country { get; set; }  
    } 

    public class FakeDatabase {

        /// <summary>
        /// Records are identified only by CustomerID, and adding does not check that an ID is
        /// unique.
        /// </summary>
        private List<Customer> customers;

        public FakeDatabase() {
            customers = new List<Customer>();
   
            customers.Add(new Customer() {
                CustomerID = 1,
                Country= "USA",
                Name = "Jane Smith"
            });

            customers.Add(new Customer() {
                CustomerID = 2,
                Country = "Belgium",
                Name = "Jean Van Dammme"
            });

            customers.Add(new Customer() {
                CustomerID = 3,
                Country = "Canada",
                Name = "Josephine Smith"
            });

        }

        public List<Customer> GetAllRecords() {
            return customers;
        }

        public void AddRecord(Customer customerToAdd) {
            customers.Add(customerToAdd);
        }

        public void DeleteRecord(Customer customerToDelete) {

            // Compares only CustomerID, so the other fields of the passed customer need not match
            // the stored record.
            for (int i = 0; i < customers.Count; i++) {
                if (customers[i].CustomerID == customerToDelete.CustomerID) {
                    customers.RemoveAt(i);
                }
            }
        }

        public void UpdateRecord(int id, Customer customer) {
            // Puts the passed object itself in place of the entry whose CustomerID equals
            // customer.CustomerID.
            for(int i =0; i<customers.Count; i++) {
                if(customers[i].CustomerID == customer.CustomerID) {
                    customers[i] = customer;
                }

            }
        }

    }



}
