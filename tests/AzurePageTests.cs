/*
 * Tests AzurePage against a live node backend that the Backend fixture starts once for the whole
 * test class, so rows inserted by one test stay in the table for the others. Each test seeds rows
 * through its own client and points App.MobileService at a URL. It then opens the page through a
 * Frame and polls, because the page loads and saves asynchronously. Console output is captured so
 * that dialog text and listed items can be checked.
 */
using JalvoNor;
using JalvoNor.Model;
using JalvoNor.View;
using Microsoft.WindowsAzure.MobileServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace JalvoNor.Tests
{
    /// <summary>
    /// Starts the backend from stubs/backend on its own port, with an empty table.
    /// </summary>
    public sealed class Backend : IDisposable
    {
        public const string Url = "http://127.0.0.1:3100";
        private readonly Process node;

        /// <summary>
        /// Starts node and then tries up to 100 requests, 100 ms apart, which is about 10 seconds.
        /// If the server never answers in that time, the constructor still returns.
        /// </summary>
        public Backend()
        {
            var start = new ProcessStartInfo("node", "server.js")
            {
                WorkingDirectory = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/backend")
            };
            // The port has to match the one in Url.
            start.Environment["PORT"] = "3100";
            node = Process.Start(start);
            using var http = new HttpClient();
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    // Any HTTP answer counts as ready, whatever its status; only a failed
                    // connection throws, wrapped in AggregateException by Wait.
                    http.GetAsync(Url).Wait();
                    return;
                }
                catch (AggregateException)
                {
                    Task.Delay(100).Wait();
                }
            }
        }

        public void Dispose()
        {
            node.Kill();
        }
    }

    public class AzurePageTests : IClassFixture<Backend>
    {
        /// <summary>
        /// This separate client seeds and reads rows no matter which URL the page under test is
        /// given.
        /// </summary>
        private readonly MobileServiceTable<TodoItem> table = new MobileServiceClient(Backend.Url).GetTable<TodoItem>();
        private readonly StringWriter console = new StringWriter();

        private AzurePage Open(string url)
        {
            // Console is global, so this redirects output for the whole process; the synchronized
            // writer keeps writes from async continuations in order.
            Console.SetOut(TextWriter.Synchronized(console));
            // This has to be set before navigating, because Frame.Navigate constructs the page.
            App.MobileService = new MobileServiceClient(url);
            var frame = new Frame();
            frame.Navigate(typeof(AzurePage));
            return (AzurePage)frame.Content;
        }

        /// <summary>
        /// Retries the check up to 100 times with 100 ms waits. On timeout it returns false, so the
        /// calling Assert.True fails instead of hanging.
        /// </summary>
        private static async Task<bool> Within(Func<Task<bool>> done)
        {
            for (var i = 0; i < 100; i++)
            {
                if (await done())
                {
                    return true;
                }
                await Task.Delay(100);
            }
            return false;
        }

        [Fact]
        public async Task PageShowsCountThenListsIncompleteItems()
        {
            await table.InsertAsync(new TodoItem { Text = "open", Complete = false });
            await table.InsertAsync(new TodoItem { Text = "done", Complete = true });

            var page = Open(Backend.Url);

            Assert.True(await Within(() => Task.FromResult(page.ListItems.ItemsSource != null)));
            var items = (IEnumerable<TodoItem>)page.ListItems.ItemsSource;
            Assert.Equal(new[] { "open" }, items.Select(item => item.Text));
            // The count dialog's line "1" has to come before the JSON lines that ListView writes.
            Assert.StartsWith("1" + Environment.NewLine, console.ToString());
        }

        [Fact]
        public async Task InsertingItemStoresIt()
        {
            var page = Open(Backend.Url);
            var item = new TodoItem { Text = "inserted", Complete = true };

            // The private method returns a Task, which is awaited. Because Send copies the
            // backend's answer back into the item, item.Id is filled in by the time the next line
            // runs.
            await (Task)typeof(AzurePage).GetMethod("InsertTodoItem", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page, new object[] { item });

            Assert.Contains(await table.ToCollectionAsync(), i => i.Id == item.Id);
        }

        [Fact]
        public async Task BackendErrorShowsTryAgain()
        {
            // Requests go to a path the backend does not serve, so the load fails.
            var page = Open(Backend.Url + "/missing");

            Assert.True(await Within(() => Task.FromResult(console.ToString().Contains("Error, try again."))));
            // On failure the list is never set.
            Assert.Null(page.ListItems.ItemsSource);
        }

        [Fact]
        public async Task CheckingItemSavesItComplete()
        {
            var item = new TodoItem { Text = "to check" };
            await table.InsertAsync(item);
            var page = Open(Backend.Url);
            Assert.True(await Within(() => Task.FromResult(page.ListItems.ItemsSource != null)));
            var loaded = ((IEnumerable<TodoItem>)page.ListItems.ItemsSource).Single(i => i.Id == item.Id);

            // The handler's outcome is not awaited here, so the save is detected by polling the
            // backend with a filtered query.
            typeof(AzurePage).GetMethod("CheckBoxComplete_Checked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(page, new object[] { new CheckBox { DataContext = loaded }, new RoutedEventArgs() });

            Assert.True(await Within(async () =>
                (await table.Where(i => i.Complete == true).ToCollectionAsync()).Any(i => i.Id == item.Id)));
        }
    }
}
