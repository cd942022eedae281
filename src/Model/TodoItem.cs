/*
 * One to-do record, read from and written to the mobile service table.
 */
using Microsoft.WindowsAzure.MobileServices;

namespace JalvoNor.Model
{
    public class TodoItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool Complete { get; set; }
    }
}
