/*
 * Works out a document id by asking a custom getter first and falling back to a default
 * convention.
 */
using System;
using Jalrelix.Helpers;

namespace Jalrelix.ClientConventions
{
    public class CompositeIdConvention : IIdConvention
    {
        private IIdConvention defaultConvention;
        private Func<object, string> idGetter;

        public CompositeIdConvention(IIdConvention defaultConvention, Func<object, string> idGetter)
        {
            defaultConvention.ValidateNotNullArgument("defaultConvention");
            idGetter.ValidateNotNullArgument("idGetter");
            this.defaultConvention = defaultConvention;
            this.idGetter = idGetter;
        }

        public string GetId(object instance)
        {
            instance.ValidateNotNullArgument("instance");

            var id = idGetter(instance);
            // A null from the getter hands the decision to the default convention, so the getter
            // only needs to handle the types it knows.
            if (id.IsNotNull())
                return id;

            return defaultConvention.GetId(instance);
        }
    }
}
