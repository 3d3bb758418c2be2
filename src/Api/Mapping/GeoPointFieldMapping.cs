/*
 * Field mapping whose type is "geo_point", with no settings beyond the inherited ones.
 */
using System;

namespace Jalrelix.Api.Mapping
{
	public class GeoPointFieldMapping : FieldMapping
	{
		public override string Type
		{
			get { return "geo_point"; }
		}
	}
}
