namespace Jalrelix.Api
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The highlighted fragments of one field of a hit, in the order the server gave them.
    /// </summary>
    public class FieldHighlights : IEnumerable<string>
    {
        private readonly string[] fragments;

        public FieldHighlights(string fieldName, string[] fragments)
        {
            FieldName = fieldName;
            this.fragments = fragments;
        }

        public string FieldName { get; private set; }

        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>)fragments).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
