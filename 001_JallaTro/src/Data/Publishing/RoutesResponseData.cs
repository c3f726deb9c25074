/*
 * Carries an optional Action flag and a list of legacy user routes, both fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JallaTro.Data.UserRoute;

namespace JallaTro.Data.Publishing
{
	public class RoutesResponseData
	{
		public bool? Action { get; private set; }
		public List<UserRouteLegacy> Routes { get; private set; }

		
		/// <summary>
		/// The routes are copied into a new list, so later changes to the source sequence do not
		/// show up here. Null routes leave Routes null.
		/// </summary>
		public RoutesResponseData(bool? action, IEnumerable<UserRouteLegacy> routes)
		{
			Action = action;
			Routes = routes?.ToList();
		}
	}
}
