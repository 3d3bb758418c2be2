namespace Jalrelix.Api
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a list of highlights which can be enumerated or accessed by field name through the indexer
    /// <example>
    /// var fields = results.FieldHighlightsResult;
    /// 
    /// var fooFieldHighlightList = fields["bar.foo"];
    /// </example>
    /// </summary>
    public class Highlights : IEnumerable<FieldHighlights>
    {
        /// <summary>
        /// The dictionary containing the highlighted fields.
        /// </summary>
        private Dictionary<string, FieldHighlights> fields = new Dictionary<string, FieldHighlights>();

        /// <summary>
        /// Adds a highlighted field to the result, use the key of the field in the index.
        /// </summary>
        /// <param name="fieldHighlights">The fieldHighlights to add as a highlight.</param>
        public void Add(FieldHighlights fieldHighlights)
        {
            // Adding two highlights for the same field name throws.
            this.fields.Add(fieldHighlights.FieldName, fieldHighlights);
        }

        public FieldHighlights this[string fieldName]
        {
            get
            {
                // An unknown field gives null; a null name throws.
                if (this.fields.ContainsKey(fieldName))
                {
                    return this.fields[fieldName];    
                }

                return null;
            }            
        }                       

        public IEnumerator<FieldHighlights> GetEnumerator()
        {
            foreach (var fieldHighlight in fields.Values)
            {
                yield return fieldHighlight;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
