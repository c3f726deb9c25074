/*
 * Holds the data objects assembled for the speech and route service. AmebisData groups position
 * and route flags, mode and title text, two item lists and a calendar entry. AmebisDataItem is
 * built from a GenericData or Dogodki record, and its constructor checks the record's runtime type
 * so that event records also fill the event-only fields. AmebisDataCallendar copies a KoledarData
 * and stamps it with today's local date and a morning flag. NaPotiAmebis wraps an AmebisData with
 * audio options derived from a GovorecTone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTro.Audio;
using JallaTro.Data.Types;
using DateTime = System.DateTime;

namespace JallaTro.Data.DTO
{
	public class AmebisData
	{
		/// <summary>
		/// Both item lists start empty so callers can Add without a null check, but a setter or
		/// deserializer can still replace them with null.
		/// </summary>
		public AmebisData()
		{
			ItemsSample = new List<AmebisDataItem>();
			ItemsDiff = new List<AmebisDataItem>();
		}

		//flags
		public bool havePosition { get; set; }
		public bool haveRoute { get; set; }

		public string Mode { get; set; }
		public string Icon { get; set; }
		public string Title { get; set; }
		public string Distance { get; set; }
		public string ModeEmptyDescription { get; set; }
		public int Severity { get; set; }

		public List<AmebisDataItem> ItemsSample { get; set; }
		public List<AmebisDataItem> ItemsDiff { get; set; }
		public bool ItemsHaveMore { get; set; }
		public bool IsRoadClosed { get; set; }
		public string Language { get; set; }

		public AmebisDataCallendar Callendar { get; set; }
		public string ActualTime { get; set; }
		public string OptimalTime { get; set; }
	}

	public class AmebisDataItem
	{
		public AmebisDataItem()
		{

		}

		/// <summary>
		/// Copies only the fields common to every GenericData. Description is filled from Title,
		/// ShortDescription stays null, and event-only fields such as LegacyId, Prioriteta and the
		/// validity dates keep their type defaults (0 and DateTime.MinValue).
		/// </summary>
		private static void initGeneric(AmebisDataItem self, GenericData data, string distance, double? tOd, bool isNew = false)
		{
			self.Odsek = data.Odsek;
			self.Stacionaza = data.Stacionaza;
			self.SmerStacionaza = data.SmerStacionaza ?? 0;
			// Comparing with true turns a null into false.
			self.IsRoadClosed = (data.IsRoadClosed == true);
			self.Title = data.Title;
			self.Description = data.Title;
			self.Icon = data.Icon;
			self.Id = data.Id;
			self.ContentName = data.ContentName;
			self.TOd = tOd;
			self.Distance = distance;
			self.IsNew = isNew;
		}

		/// <summary>
		/// Uses fixed fallbacks for missing values: LegacyId 0, a 16x16 icon, priority 2, and
		/// DateTime.Now for each of the three dates. A record with no validity window therefore
		/// gets one that starts and ends at the moment of construction.
		/// </summary>
		private static void initDogodki(AmebisDataItem self, Dogodki data, string distance, double? tOd, bool isNew = false)
		{
			self.LegacyId = data.LegacyId ?? 0;
			self.IconW = data.IconW ?? 16;
			self.IconH = data.IconH ?? 16;
			self.VeljavnostOd = data.VeljavnostOd ?? DateTime.Now;
			self.VeljavnostDo = data.VeljavnostDo ?? DateTime.Now;
			self.Updated = data.Updated ?? DateTime.Now;
			self.Prioriteta = data.Prioriteta ?? 2;
			self.Kategorija = data.Kategorija;
			self.Odsek = data.Odsek;
			self.Stacionaza = data.Stacionaza;
			self.Cesta = data.Cesta;
			self.SmerStacionaza = data.SmerStacionaza ?? 0;
			
			self.isMejniPrehod = (data.isMejniPrehod == true);
			self.IsZastoj = data.IsZastoj ?? false;
			// QueueLength is copied as it is, so it stays null when the event has no queue length.
			self.ZastojLength = data.QueueLength;
			self.IsRoadClosed = (data.IsRoadClosed == true);
			self.Title = data.Title;
			self.Description = data.Description;
			self.Icon = data.Icon;
			self.Id = data.Id;
			self.ContentName = data.ContentName;
			// ShortDescription repeats the road (Cesta) rather than any description text.
			self.ShortDescription = data.Cesta;
			self.TOd = tOd;
			self.Distance = distance;
			self.IsNew = isNew;
		}

		/// <summary>
		/// A Dogodki passed in as GenericData still goes through initDogodki, so the result matches
		/// the Dogodki overload. A null data takes the else branch and throws a
		/// NullReferenceException at the first field read.
		/// </summary>
		public AmebisDataItem(GenericData data, string distance, double? tOd, bool isNew = false)
		{
			if (data is Dogodki dogodki)
			{
				initDogodki(this, dogodki, distance, tOd, isNew);
			} 
			else
			{
				initGeneric(this, data, distance, tOd, isNew);
			}
		}

		public AmebisDataItem(Dogodki data, string distance, double? tOd, bool isNew = false)
		{
			initDogodki(this, data, distance, tOd, isNew);
		}

		public int LegacyId { get; set; }
		public int IconW { get; set; }
		public int IconH { get; set; }
		public DateTime VeljavnostOd { get; set; }
		public DateTime VeljavnostDo { get; set; }
		public DateTime Updated { get; set; }
		public int Prioriteta { get; set; }
		public string Kategorija { get; set; }
		public string Odsek { get; set; }
		public double? Stacionaza { get; set; }
		public string SideContent { get; set; }
		public string Cesta { get; set; }
		public int SmerStacionaza { get; set; }
		public int PrioritetaCeste { get; set; }
		public bool isMejniPrehod { get; set; }
		public bool IsZastoj { get; set; }
		public long? ZastojLength { get; set; }
		public bool IsRoadClosed { get; set; }

		public string Title { get; set; }
		public string Description { get; set; }
		public string Icon { get; set; }
		public string Id { get; set; }
		public string ContentName { get; set; }
		public double? TOd { get; set; }
		public string Distance { get; set; }
		public string ShortDescription { get; set; }
		/// <summary>
		/// Every constructor with data sets this, so it is null only after the parameterless
		/// constructor.
		/// </summary>
		public bool? IsNew { get; set; }
	}

	public class AmebisDataCallendar
	{
		public AmebisDataCallendar()
		{
		}

		/// <summary>
		/// datum comes from the clock, not from data. isMorning is true for local hours 0 to 11, so
		/// 11:59 gives true and 12:00 gives false.
		/// </summary>
		public AmebisDataCallendar(KoledarData data)
		{
			datum = DateTime.Now.Date;
			opisMorning = data.opisMorning;
			opisAfternoon = data.opisAfternoon;
			smerMorning = data.smerMorning;
			smerAfternoon = data.smerAfternoon;
			opomba = data.opomba;
			statusMorning = data.statusMorning;
			statusAfternoon = data.statusAfternoon;
			textMorning = data.textMorning;
			textAfternoon = data.textAfternoon;
			isMorning = DateTime.Now.Hour < 12;
		}

		public DateTime datum { get; set; }
		public string opisMorning { get; set; }
		public string opisAfternoon { get; set; }
		public string smerMorning { get; set; }
		public string smerAfternoon { get; set; }
		public string opomba { get; set; }
		public string statusMorning { get; set; }
		public string statusAfternoon { get; set; }
		public string textMorning { get; set; }
		public string textAfternoon { get; set; }
		public bool isMorning { get; set; }
	}

	public class NaPotiAmebis
	{
		/// <summary>
		/// FemaleGovorec is true for every tone except GovorecTone.Male. ReturnMp3 starts as true,
		/// and AmebisData stays null until it is set.
		/// </summary>
		public NaPotiAmebis(GovorecTone tone)
		{
			ReturnMp3 = true;
			FemaleGovorec = !(tone == GovorecTone.Male);
		}
		public bool ReturnMp3 { get; set; }
		public bool FemaleGovorec { get; set; }
		public AmebisData AmebisData { get; set; }
	}
}
