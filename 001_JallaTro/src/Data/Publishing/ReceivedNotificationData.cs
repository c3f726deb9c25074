using Newtonsoft.Json;
using System;

namespace JallaTro.Data.Publishing
{
	public class ReceivedNotificationData
	{
		public bool IsStartup { get; set; }
		public string Action { get; set; }
		public string ContentName { get; set; }
		public string Id { get; set; }

		/// <summary>
		/// Returns the type name followed by the compact JSON of this object, for example
		/// ReceivedNotificationData({"IsStartup":false,...}).
		/// </summary>
		public override string ToString()
		{
			var me = this;
			return String.Format("{0}({1})", me.GetType().Name, JsonConvert.SerializeObject(me, Formatting.None));
		}
	}
}
