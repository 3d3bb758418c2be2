/*
 * Builds and sends a count request. Indexes and types become path segments. When a query body is
 * present it is posted as JSON; otherwise q=* goes in the query string. Routing, when set, is
 * added URL-encoded. The reply is read as a CountResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Jalrelix.Api.Ids;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Json;
using Serializer = Jalrelix.Json.Serializer;

namespace Jalrelix.Api
{
	public class CountCommand : Command, ISearchTypeFilterable, IHasSearchRequestBody, IHasTypes
	{
		public CountCommand(ICommandContext commandContext, SearchRequestBody searchRequestBody)
			: base(commandContext)
		{
			// The constructor requires a body with a query, but Body has a public setter, so
			// Execute and GetQueryString still handle a null or empty body.
			if (searchRequestBody.IsNull())
			{
				throw new ArgumentException("The SearchRequestBody cannot be null but it is.", "searchRequestBody");
			}

			if (searchRequestBody.Query.IsNull())
			{
				throw new ArgumentException(
					"The Count command requires a query. To find the count without a query, use a Search command and set the search type to count.", "searchRequestBody");
			}

			Indexes = new List<IndexName>();
			Types = new List<TypeName>();
			Body = searchRequestBody;
		}

		public IList<IndexName> Indexes { get; private set; }
		public IList<TypeName> Types { get; private set; }
		public SearchRequestBody Body { get; set; }
		public string Routing { get; set; }

		public CountResult Execute()
		{
			var url = GetUrl();
			var request = this.CommandContext.RequestFactory.CreateRequest(url, Connection.HttpVerbs.Post);

			// This test and the one in GetQueryString are exact opposites, so every request
			// carries either the serialized body or q=*, never both.
			if (Body.IsNotNull() && !Body.IsEmpty())
			{
				var body = Serializer.Serialize(this.CommandContext.Serializer, this.Body);
				request.WriteBody(body);
			}

			return this.GetResponse<CountResult>(request);
		}

		/// <summary>
		/// With indexes a,b and type t, the path after the server URL is a,b/t/_count. With only
		/// type t it is _all/t/_count. With neither it is _count.
		/// </summary>
		private string GetUrl()
		{
			var url = new StringBuilder();
			url.Append(this.GetServerUrl());

			if (this.Indexes.Count > 0)
			{
				url.Append(string.Join(",", this.Indexes.ToStringArray()));
				url.Append("/");
			}
			else if (this.Types.Count > 0)
			{
				// A type filter needs an index segment in front of it, so _all is used when no
				// index is given.
				url.Append("_all/");
			}

			if (this.Types.Count > 0)
			{
				url.Append(string.Join(",", this.Types.ToStringArray()));
				url.Append("/");
			}

			url.Append("_count");

			var queryString = this.GetQueryString();
			if (!queryString.IsNullOrEmpty())
			{
				url.Append("?");
				url.Append(queryString);
			}

			return url.ToString();
		}

		/// <summary>
		/// Routing "x y" with a non-empty body yields routing=x+y. An empty body with no routing
		/// yields q=*.
		/// </summary>
		private string GetQueryString()
		{
			var querystringParams = new List<KeyValuePair<string, string>>();

			if (this.Body.IsNull() || this.Body.IsEmpty())
			{
				// It seems the request must have at least one value like this or the request will fail
				querystringParams.Add(new KeyValuePair<string, string>("q", "*"));
			}

			if (Routing.IsNotNull())
			{
				querystringParams.Add(new KeyValuePair<string, string>("routing", HttpUtility.UrlEncode(this.Routing)));
			}

			return querystringParams
				.Select(x => x.Key + "=" + x.Value)
				.Concatenate("&");
		}
	}
}
