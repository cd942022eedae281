// Small working replacement for the Azure Mobile client, which NuGet does not serve: the called
// members only, speaking the backend's HTTP protocol (/tables/{name}, ZUMO-API-VERSION 2.0.0).
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Microsoft.WindowsAzure.MobileServices
{
    /// <summary>
    /// Sends table calls as plain HTTP requests and names each table after the type's Name alone,
    /// where the real client also honours a DataTable attribute on the type.
    /// </summary>
    public class MobileServiceClient
    {
        internal readonly HttpClient Http = new HttpClient();
        internal readonly string Url;

        public MobileServiceClient(string url)
        {
            Url = url.TrimEnd('/');
            Http.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
        }

        public MobileServiceTable<T> GetTable<T>()
        {
            return new MobileServiceTable<T>(this, null);
        }
    }

    public class MobileServiceTable<T>
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
        };
        private readonly MobileServiceClient client;
        private readonly string filter;
        private readonly string uri;

        internal MobileServiceTable(MobileServiceClient client, string filter)
        {
            this.client = client;
            this.filter = filter;
            uri = client.Url + "/tables/" + typeof(T).Name;
        }

        public Task InsertAsync(T item)
        {
            return Send(HttpMethod.Post, uri, item);
        }

        public Task UpdateAsync(T item)
        {
            return Send(HttpMethod.Patch, uri + "/" + Id(item), item);
        }

        /// <summary>
        /// The predicate is translated into an OData $filter, so the server does the filtering.
        /// </summary>
        public MobileServiceTable<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new MobileServiceTable<T>(client, Filter(predicate.Body));
        }

        public async Task<List<T>> ToCollectionAsync()
        {
            var query = filter == null ? "" : "?$filter=" + Uri.EscapeDataString(filter);
            return JsonSerializer.Deserialize<List<T>>(await Send(HttpMethod.Get, uri + query, default), Json);
        }

        /// <summary>
        /// The real client translates many LINQ operators, method calls and captured variables;
        /// this stub handles only equality between a property and a bool constant and throws
        /// NotSupportedException for anything else. For example, i =&gt; i.Complete == true becomes
        /// (complete eq true).
        /// </summary>
        private static string Filter(Expression expression)
        {
            switch (expression)
            {
                case BinaryExpression binary when binary.NodeType == ExpressionType.Equal:
                    return "(" + Filter(binary.Left) + " eq " + Filter(binary.Right) + ")";
                case MemberExpression member when member.Expression is ParameterExpression:
                    return JsonNamingPolicy.CamelCase.ConvertName(member.Member.Name);
                case ConstantExpression constant when constant.Value is bool:
                    return JsonSerializer.Serialize(constant.Value);
            }
            throw new NotSupportedException("Not translated into a query: " + expression);
        }

        private static object Id(T item)
        {
            return typeof(T).GetProperty("Id").GetValue(item);
        }

        /// <summary>
        /// Sends the request and copies the backend's answer back into the item it sent.
        /// </summary>
        private async Task<string> Send(HttpMethod method, string requestUri, T item)
        {
            var request = new HttpRequestMessage(method, requestUri);
            if (item != null)
            {
                request.Content = JsonContent.Create(item, options: Json);
            }
            var response = await client.Http.SendAsync(request);
            var body = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                throw new MobileServiceInvalidOperationException(
                    method + " " + requestUri + " answered " + (int)response.StatusCode + ": " + body);
            }
            if (item != null)
            {
                var answer = JsonSerializer.Deserialize<T>(body, Json);
                foreach (var property in typeof(T).GetProperties())
                {
                    property.SetValue(item, property.GetValue(answer));
                }
            }
            return body;
        }
    }

    public class MobileServiceInvalidOperationException : InvalidOperationException
    {
        public MobileServiceInvalidOperationException(string message) : base(message)
        {
        }
    }
}
