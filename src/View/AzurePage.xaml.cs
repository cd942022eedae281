/*
 * Lists the unfinished to-do items from the mobile service table and saves an item as complete
 * when its checkbox is checked. The constructor starts the refresh without awaiting it. The
 * refresh queries the table, shows the item count in a dialog, then binds the results to the list.
 */
using Microsoft.WindowsAzure.MobileServices;
using JalvoNor.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace JalvoNor.View
{
    public sealed partial class AzurePage : Page
    {
        public AzurePage()
        {
            InitializeComponent();
            RefreshTable();
        }
        private async void RefreshTable()
        {
            await RefreshTodoItems();
        }
        private async void CheckBoxComplete_Checked(object sender, RoutedEventArgs e)
        {
            var todoItem = (TodoItem)((CheckBox)sender).DataContext;
            todoItem.Complete = true;
            await App.MobileService.GetTable<TodoItem>().UpdateAsync(todoItem);
        }
        async Task InsertTodoItem(TodoItem todoItem)
        {
            // This code inserts a new TodoItem into the database.
            await App.MobileService.GetTable<TodoItem>().InsertAsync(todoItem);
            // Update completion status.
            await App.MobileService.GetTable<TodoItem>().UpdateAsync(todoItem);
        }
        async Task RefreshTodoItems()
        {
            try
            {
                // Only items with Complete false are fetched, so an item marked complete is left
                // out on the next refresh.
                var todoItems = await App.MobileService.GetTable<TodoItem>()
                    .Where(todoItem => todoItem.Complete == false)
                    .ToCollectionAsync();
                // The item count appears before the list is filled, since the binding comes after
                // the awaited dialog.
                var msg = new MessageDialog(todoItems.Count.ToString());
                await msg.ShowAsync();
                ListItems.ItemsSource = todoItems;
            }
            catch (MobileServiceInvalidOperationException e)
            {
                var message = new MessageDialog("Error, try again.");
                message.ShowAsync();
            }
        }
    }
}
