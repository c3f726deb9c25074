/*
 * Wraps a list of content post entries with an optional last-modified time. The constructor
 * replaces the field's default empty list with the one it is given, which may be null.
 */
using System;
using System.Collections.Generic;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.Types.Content
{
	public class ContentGetFormat
	{
		public DateTime? LastModified { get; set; }
		public List<ContentPostFormat> features = new List<ContentPostFormat>();

		public ContentGetFormat(DateTime? LastModified, List<ContentPostFormat> features)
		{
			this.LastModified = LastModified;
			this.features = features;
		}
	}
}
