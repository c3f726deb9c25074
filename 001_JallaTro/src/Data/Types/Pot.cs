/*
 * Route description with a title, a start, intermediate locations and a finish, all set by the
 * constructor; InterLoc holds the caller's list reference.
 */
using System.Collections.Generic;

namespace JallaTro.Data.Types
{
	public class Pot
	{
		public string Title {get; set;}
		public string StartLoc { get; set; }
		public IList<string> InterLoc { get; set; }
		public string FinishLoc { get; set; }

		public Pot(string Title, string StartLoc, IList<string> InterLoc, string FinishLoc)
		{
			this.Title = Title;
			this.StartLoc = StartLoc;
			this.InterLoc = InterLoc;
			this.FinishLoc = FinishLoc;
		}
	}

}
