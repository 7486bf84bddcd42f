namespace GarlaVio.DesktopSearch
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Runs web searches in the default browser and suggests earlier queries, kept in memory
    /// while the program runs. One instance is shared by the program.
    /// </summary>
    public class SearchAssistant
    {
        #region Private Fields

        private const string SearchAddress = "https://www.bing.com/search?q=";
        private static readonly SearchAssistant instance = new SearchAssistant();
        // Most recent first; a query stands once.
        private readonly List<string> queries = new List<string>();

        #endregion

        #region Public Properties

        public static SearchAssistant Instance
        {
            get { return instance; }
        }

        #endregion

        #region Query

        /// <summary>
        /// Opens the web search for query in the default browser and remembers it as the most
        /// recent query.
        /// </summary>
        public void RunQuery(string query)
        {
            Process.Start(new ProcessStartInfo(SearchAddress + Uri.EscapeDataString(query)) { UseShellExecute = true });
            queries.Remove(query);
            queries.Insert(0, query);
        }

        /// <summary>
        /// The remembered queries that start with query, ignoring case, most recent first.
        /// </summary>
        public List<string> GetQueryRecommendations(string query)
        {
            return queries.FindAll(q => q.StartsWith(query, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
    }
}
