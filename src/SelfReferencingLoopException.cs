/*
 * Reports a reference loop found during JSON serialization. It wraps the original
 * JsonSerializationException and adds to its message the member and type where the loop was found
 * and ways to break it.
 */
namespace Jalrelix
{
    using System;
    using Newtonsoft.Json;

    [Serializable]
    public class SelfReferencingLoopException : ClientException
    {
        /// <summary>
        /// GetMessage reads innerException.Message and typeLoopDetectedIn.FullName, so neither
        /// argument may be null.
        /// </summary>
        public SelfReferencingLoopException(string loopMember, Type typeLoopDetectedIn, JsonSerializationException innerException)
            : base(GetMessage(innerException, loopMember, typeLoopDetectedIn), innerException)
        {
        }

        private static string GetMessage(JsonSerializationException originalException, string loopMember, Type typeLoopDetectedIn)
        {
            // With loopMember "Parent" in type Shop.Node, the original message is followed by "The
            // loop was detected in the member Parent in type Shop.Node." and the advice text.
            var message = originalException.Message +
                          " The loop was detected in the member " + loopMember + " in type " + typeLoopDetectedIn.FullName +
                          ". To correct this you can exclude one of the properties (or otherwise mapped fields) that are causing the loop by modifying the Client class' conventions." +
                          " You may also modify the serializer to ignore self references." +
                          " If you require the fields causing the loop to be serialized you may annotate the one of the classes in the loop with [JsonObject(IsReference = true)]" +
                          " or modify the JsonContract for one of the types to use IsReference = true which also can be done by modifying the Client class' conventions.";
            return message;
        }
    }
}
