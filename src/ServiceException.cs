/*
 * A serializable exception deriving from ApplicationException, with the usual parameterless,
 * message and message-plus-inner-exception constructors.
 */
namespace Jalrelix
{
    using System;

    [Serializable]
    public class ServiceException : ApplicationException
    {
        public ServiceException()
        {
        }

        public ServiceException(string message)
            : base(message)
        {
        }

        public ServiceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
