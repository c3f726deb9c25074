/*
 * Models a user's notification settings. Flag enums record which notification sources and delivery
 * targets are enabled. Nested objects hold the road, area and time filters. JSON properties that
 * this class does not declare are kept in AdditionalData. A helper turns the enabled sources into
 * one boolean per possible source, for binding to a list of switches.
 */
using System;
using System.Collections.Generic;
using JallaTro.Data.Types;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JallaTro.Data.DTO
{
	public class UCUserEntityDTO
	{
		/// <summary>
		/// The values are powers of two, so sources combine with |. KontraVoznja is written as
		/// decimal 16, the next bit after 0x8.
		/// </summary>
		[Flags]
		public enum NotificationSourceEnum
		{
			None = 0x0,
			DogodkiNaPoti = 0x1,
			PrometnoPorocilo = 0x2,
			PosebnoPrometnoOpozorilo = 0x4,
			PrometnaNapoved = 0x8,
			KontraVoznja = 16,
		}

		[Flags]
		public enum NotificationTargetEnum
		{
			None = 0x0,
			Devices = 0x1,
			Email = 0x2,
			SMS = 0x04,
		}

		public IList<CfgNotificationSource> PossibleNotificationSources { get; set; }

		public int? ClientVersion { get; set; }
		public DogodkiSplosnoSettingsDTO DogodkiSplosnoSettings { get; set; }
		public Guid? EntityId { get; set; }
		public virtual string Email { get; set; }
		
		public virtual string Name { get; set; }
		
		public virtual bool? EnableNotifications { get; set; }
		
		public virtual NotificationSourceEnum NotificationSources { get; set; }
		
		public virtual NotificationTargetEnum NotificationTargets { get; set; }

		/// <summary>
		/// When reading JSON, Newtonsoft puts properties that match no member here and writes them
		/// back on serialization. A round trip therefore keeps fields this class does not declare.
		/// </summary>
		[JsonExtensionData]
		public IDictionary<string, JToken> AdditionalData { get; set; }
		/// <summary>
		/// Returns one bool per entry of PossibleNotificationSources, in the same order, that is
		/// true when NotificationSources contains the entry's flag. For example, sources 0x1|0x4
		/// with possible values [0x1, 0x2, 0x4] give [true, false, true]. An entry whose Value is
		/// None always gives true, and a null PossibleNotificationSources throws.
		/// </summary>
		public IList<bool> NotificationSourcesToBoolList()
		{
			List<bool> result = new List<bool>();
			foreach (var item in PossibleNotificationSources)
			{
				var value = NotificationSources.HasFlag(item.Value);
				result.Add(value);
			}
			return result;
		}

	}
	public class DogodkiSplosnoSettingsDTO
	{
		public IEnumerable<DogodekNotificationCestaDTO> Ceste { get; set; }
		public IEnumerable<DogodekNotificationObmocjeDTO> Obmocja { get; set; }
		public IEnumerable<NotificationTimeDTO> TimeFilters { get; set; }
		public bool DogodkiNaMojihPoteh { get; set; }
	}
	public class NotificationTimeDTO
	{
		public int StartSeconds { get; set; }
		public int StopSeconds { get; set; }
		public Day Days { get; set; }

		/// <summary>
		/// The default window is stored as seconds since midnight: 06:00 is 21600 and 17:00 is
		/// 61200. The loop ORs the Day values 1, 2, 4, 8 and 16 into Days.
		/// </summary>
		public NotificationTimeDTO()
		{
			StartSeconds = (int)new TimeSpan(6, 0, 0).TotalSeconds;
			StopSeconds = (int)new TimeSpan(17, 0, 0).TotalSeconds;
			for (int i = 0; i < 5; i++)
			{
				Day day = (Day)(int)Math.Pow(2, i);
				Days |= day;
			}
		}
	}
	public class DogodekNotificationObmocjeDTO
	{
		public string Title { get; set; }
		public string Name { get; set; }
		public bool IsSelected { get; set; }
		public bool IsACHCOnly { get; set; }
	}
	public class DogodekNotificationCestaDTO
	{
		public string Oznaka { get; set; }
		public bool IsSelected { get; set; }
	}

	public class CfgNotificationSource 
	{
		public UCUserEntityDTO.NotificationSourceEnum Value { get; set; }
		public string Name { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// TitleEn and DescriptionEn are left out of JSON output while they hold their default of
		/// null.
		/// </summary>
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public string TitleEn { get; set; }
		[JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
		public string DescriptionEn { get; set; }
		public bool Allowed { get; set; }
	}
}
