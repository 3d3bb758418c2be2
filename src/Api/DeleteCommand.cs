/*
 * Deletes one document by sending a DELETE to index/type/id. Optional routing, refresh, version,
 * consistency, parent and replication settings are added as query-string parameters. The reply is
 * read as a DeleteResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Jalrelix.Api.Ids;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;
using Jalrelix.Json;

namespace Jalrelix.Api
{
	public class DeleteCommand : Command
	{
		private readonly string index;
		private readonly string type;
		private readonly string id;

		public DeleteCommand(ICommandContext commandContext, IndexName index, TypeName type, DocumentId id)
			: base(commandContext)
		{
			this.index = (string)index;
			this.type = (string)type;
			this.id = (string)id;
		}

		public DeleteResult Execute()
		{
			// Only the id is URL-encoded; the index and type are inserted as they are.
			var url = string.Format("{0}{1}/{2}/{3}", this.GetServerUrl(), this.index, this.type, HttpUtility.UrlEncode(id));
			var queryString = this.GetQueryString();
			if (!queryString.IsNullOrEmpty())
			{
				url = url + "?" + queryString;
			}

			var request = this.CommandContext.RequestFactory.CreateRequest(url, Connection.HttpVerbs.Delete);

			return this.GetResponse<DeleteResult>(request);
		}

		/// <summary>
		/// Parameters are added in a fixed order and joined with &amp;. For Routing "a b", Refresh
		/// true and Version 3 the result is routing=a+b&amp;refresh=true&amp;version=3.
		/// </summary>
		private string GetQueryString()
		{
			var querystringParams = new List<KeyValuePair<string, string>>();

			// Routing is skipped only when null, so an empty string still produces "routing=".
			// Parent, below, is skipped when null or empty.
			if (Routing.IsNotNull())
			{
				querystringParams.Add(new KeyValuePair<string, string>("routing", HttpUtility.UrlEncode(this.Routing)));
			}

			if (Refresh.HasValue)
			{
				querystringParams.Add(new KeyValuePair<string, string>("refresh", this.Refresh.Value.ToString().ToLowerInvariant()));
			}

			if (Version.HasValue)
			{
				querystringParams.Add(new KeyValuePair<string, string>("version", this.Version.Value.ToString().ToLowerInvariant()));
			}

			if (Consistency.HasValue)
			{
				// The nullable's ToString gives the enum member's name, which is then lowercased.
				querystringParams.Add(new KeyValuePair<string, string>("consistency", this.Consistency.ToString().ToLowerInvariant()));
			}

			if (!Parent.IsNullOrEmpty())
			{
				querystringParams.Add(new KeyValuePair<string, string>("parent", HttpUtility.UrlEncode(this.Parent)));
			}

			if (Replication.HasValue)
			{
				querystringParams.Add(new KeyValuePair<string, string>("replication", this.Replication.Value.ToString().ToLowerInvariant()));
			}

			return querystringParams
				.Select(x => x.Key + "=" + x.Value)
				.Concatenate("&");
		}

		public string Routing { get; set; }
		public int? Version { get; set; }
		public string Parent { get; set; }
		public WriteConsistency? Consistency { get; set; }
		public ReplicationType? Replication { get; set; }
		public bool? Refresh { get; set; }
	}
}
