using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using SilverlightClient.SampleServiceReference;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls.GridView.Rows;

namespace SilverlightClient
{
    public partial class Page : UserControl
    {

        SampleServiceClient client = new SampleServiceClient();
        private List<Customer> pendingCustomers = new List<Customer>();

        public Page()
        {
            InitializeComponent();
            client.GetCustomersCompleted += new EventHandler<GetCustomersCompletedEventArgs>(client_GetCustomersCompleted);
            RadGridView1.AddingNewDataItem += new EventHandler<GridViewAddingNewEventArgs>(RadGridView1_AddingNewDataItem);
            RadGridView1.AddHandler(GridViewRow.EditEndedEvent, new EventHandler<RecordRoutedEventArgs>(OnEditEnded));

            BindTheGrid();
        }

        Customer newlyInsertedCustomer;
        void RadGridView1_AddingNewDataItem(object sender, GridViewAddingNewEventArgs e)
        {
            newlyInsertedCustomer = new Customer();
            // Giving the grid our own instance lets OnEditEnded tell an insert from an update by
            // checking this field.
            e.NewObject = newlyInsertedCustomer;

        }

        void OnEditEnded(object sender, RecordRoutedEventArgs e)
        {
            //This means that a new row is added.
            if (newlyInsertedCustomer != null)
            {
                //Add the newly insert to the collection in the view model.
                ObservableCollection<Customer> list = (ObservableCollection<Customer>)RadGridView1.ItemsSource;
                list.Add(newlyInsertedCustomer);
                //Append the data to the Database via the service.
                client.AddCustomerAsync(newlyInsertedCustomer);
            }
            else         //This means an existing row is updated.
            {
                Customer updatedCustomer = (Customer)RadGridView1.CurrentItem;
                //You need to update the particular row.
                client.UpdateCustomerAsync(updatedCustomer.CustomerID, updatedCustomer);
            }
            // Reset after every edit so the next EditEnded counts as an update unless
            // AddingNewDataItem runs again; otherwise the same customer would be added again on
            // each later edit.
            newlyInsertedCustomer = null;
        }



        private void InitializeColumnEditorSettings()
        {
            client.GetCountriesCompleted += new EventHandler<GetCountriesCompletedEventArgs>(client_GetCountriesCompleted);
            client.GetCountriesAsync();
        }

        void client_GetCountriesCompleted(object sender, GetCountriesCompletedEventArgs e)
        {
            // On error the column keeps its default editor.
            if (e.Error != null)
                return;
            ComboBoxEditorSettings settings = new ComboBoxEditorSettings();
            // The country strings become the combo box choices when editing the first column.
            settings.ItemsSource = e.Result;
            ((GridViewDataColumn)RadGridView1.Columns[0]).EditorSettings = settings;
        }

        #region BindTheGrid
        /// <summary>
        /// This method will initialize the grid view with the customers data.
        /// </summary>
        private void BindTheGrid()
        {
            client.GetCustomersAsync();
        }
        #endregion

        void client_GetCustomersCompleted(object sender, GetCustomersCompletedEventArgs e)
        {
            // On error the grid keeps whatever source it had, possibly none.
            if (e.Error != null)
                return;
            // The result is an ObservableCollection<Customer>, which the casts in OnEditEnded and
            // Add5Rows rely on; rows added to it show up in the grid.
            RadGridView1.ItemsSource = e.Result;
            // Countries are requested only after the customers are bound, so Columns[0] exists
            // when its editor settings are set.
            InitializeColumnEditorSettings();
        }

        /// <summary>
        /// Deletes the selected customer when the delete button is clicked.
        /// </summary>
        private void DeleteSelected_Click(object sender, RoutedEventArgs e)
        {
            Customer c = RadGridView1.CurrentItem as Customer;
            client.DeleteCustomerAsync(c);

            //And obviously it needs to be removed from the grid too; So refresh!
            client.GetCustomersAsync();
        }



        private void Add5Rows()
        {
            ObservableCollection<Customer> list = (ObservableCollection<Customer>)RadGridView1.ItemsSource;

            //We can simply add a new item to the list and it will appear in the grid. 
            for (int I = 0; I < 5; I++)
            {
                // An ID of -1 marks a row that has not been saved yet.
                Customer c = new Customer() { CustomerID = -1 };
                list.Add(c);
                // Held here until SavePendingCustomers sends it and clears the list.
                pendingCustomers.Add(c);
            }
        }

        private void AddCustomers_Click(object sender, RoutedEventArgs e)
        {
            Add5Rows();
        }

        private void SaveNewCustomers_Click(object sender, RoutedEventArgs e)
        {
            SavePendingCustomers();
        }

        private void SavePendingCustomers()
        {
            //This method will go through all customers that have the Customer_ID=-1
            //and send them to the database.
            foreach (Customer c in pendingCustomers)
            {
                //Send the customer to the database.
                client.AddCustomerAsync(c);
            }
            //Clear the list - nothing else is pending.
            pendingCustomers.Clear();
        }

    }

}
