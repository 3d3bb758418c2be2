namespace Jalrelix.Api
{
    /// <summary>
    /// Underlying values run 0 to 5 in this order, so inserting a member shifts every member after
    /// it.
    /// </summary>
    public enum SearchType
    {
        /// <summary>
        /// Query and fetch will only create the number of hits requested, and will do both the  query and fetch
        /// in one go. This can be handy when a simple search type is needed, usually very handy  when
        /// combined with a very small “from/size” to immediately return a small set of results.
        /// In Elasticsearch doc annotated as <em>deprecated</em>
        /// </summary>
        QueryAndFetch,
        
        /// <summary>
        /// Query then fetch (the default) is executed in two phases, first the query is executed and lightweight
        /// results are collected with scores, sorting values and so on. The number of results fetched match 
        /// the “from” and “size” parameters (so if “from” is set to 10, and “size” is set to 10, 20 results will
        /// be collected). Once the overall results has been computed (action in node that received the query),
        /// a second step is executed which will fetch actual document matching results from the relevant
        /// shards. The results are then enriched and returned to the client.
        /// </summary>
        QueryThenFetch,
        
        /// <summary>
        /// This search type goes as when query and fetch is executed but the distributed frequencies
        /// will be calculated using distributed frequency before (Dfs is short for Distributed Frequency Search).
        /// <em>Note, this search type is just available in Elasticsearch versions up to 1.3.0.
        /// In Elasticsearch doc annotated as <em>deprecated</em></em>
        /// </summary>
        DfsQueryAndFetch,
        
        /// <summary>
        /// This search type goes as when query then fetch is executed but the distributed frequencies
        /// will be calculated using distributed frequency before (Dfs is short for Distributed Frequency Search).
        /// <em>Note, this search type is just available in Elasticsearch versions up to 1.3.0.
        /// In Elasticsearch doc annotated as <em>deprecated</em></em>
        /// </summary>
        DfsQueryThenFetch,
        
        /// <summary>
        /// This search type only returns counts values and does not return any search results.
        /// </summary>
        Count,
        
        /// <summary>
        /// The scan search type disables sorting in order to return results as fast as possible.
        /// <para>Also scanning allows to efficiently stream bulk size of documents from Elasticsearch.</para>
        /// In Elasticsearch doc annotated as <em>deprecated</em>
        /// </summary>
        Scan
    }
}
