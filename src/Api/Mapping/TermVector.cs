/*
 * Holds the string values accepted for a mapped field's term vector setting, from none up to
 * positions with offsets.
 */
namespace Jalrelix.Api.Mapping
{
    public static class TermVector
    {
        public const string No = "no";

        public const string Yes = "yes";

        public const string WithOffsets = "with_offsets";

        public const string WithPositions = "with_positions";

        public const string WithPositionsOffsets = "with_positions_offsets";  
    }
}
