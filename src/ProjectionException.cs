/*
 * Exception derived from ClientException, with constructors forwarding an optional message and
 * inner exception to the base.
 */
using System;

namespace Jalrelix
{
	[Serializable]
	public class ProjectionException
		: ClientException
	{
		public ProjectionException()
		{
		}

		public ProjectionException(string message)
			: base(message)
		{

		}

		public ProjectionException(string message, Exception innerException)
			: base(message, innerException)
		{

		}
	}
}
