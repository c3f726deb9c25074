/*
 * Stores screen metrics as a JSON list in Xamarin.Essentials Preferences under a single key.
 */
using System.Collections.Generic;
using Lanvatec.AppXam.Data.Types;

using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Lanvatec.AppXam.Pages {
	public static class RScreenMetrics {

		public static string MetricsStorageKey {
			get {
				return "rscreen_metrics";
			}
		}

		/// <summary>
		/// A missing or empty value gives a new empty list.
		/// </summary>
		public static List<MetricsData> Get() {
			var json = Preferences.Get(MetricsStorageKey, string.Empty);

			if (!string.IsNullOrEmpty(json)) {
				return JsonConvert.DeserializeObject<List<MetricsData>>(json);
			} else {
				return new List<MetricsData>();
			}
		}

		/// <summary>
		/// Reads the whole list, appends the new record and writes the whole list back, so each
		/// call reserializes every stored record.
		/// </summary>
		public static void Save(MetricsData data) {
			var collection = Get();
			collection.Add(data);

			Preferences.Set(MetricsStorageKey, JsonConvert.SerializeObject(collection));
		}

		public static void Clear() {
			Preferences.Remove(MetricsStorageKey);
		}
	}
}
