/*
 * Holds the options of one AsHighlighted call: fragment count and size, optional wrapping tags,
 * and the function joining returned fragments.
 */
using System;
using System.Collections.Generic;
using Jalrelix.Helpers;
using Jalrelix.Helpers.Text;

namespace Jalrelix
{
    public class HighlightSpec
    {
        /// <summary>
        /// Default join uses a single space.
        /// </summary>
        Func<IEnumerable<string>, string> concatenation = x => x.Concatenate(" ");
        
        public int NumberOfFragments { get; set; }
        public Nullable<int> FragmentSize { get; set; }
        public string PreTag { get; set; }
        public string PostTag { get; set; }
        public Func<IEnumerable<string>, string> Concatenation
        {
            get { return this.concatenation; }
            set
            {
                // Null is rejected, so the processor can always call it.
                value.ValidateNotNullArgument("value");
                concatenation = value;
            }
        }
    }
}
