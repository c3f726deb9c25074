/*
 * Pairs an optional Action flag with a ContentGetFormat, both set through the constructor.
 */
using System;
using JallaTro.Data.Types.Content;

namespace JallaTro.Data.Publishing
{
	public class MojeResponseData
	{
		public bool? Action { get; set; }
		public ContentGetFormat Format { get; set; }
		
		public MojeResponseData(bool? Action, ContentGetFormat Format)
		{
			this.Action = Action;
			this.Format = Format;
		}
	}
}
