/*
 * A read-only citizen contact record with a settable weight; RegionStr is empty when no region is
 * given.
 */
namespace DeloProvider
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public sealed class CitizenViewModel
	{
		public int Isn { get; }
		public string Fio { get; }
		public string Post { get; }
		public string City { get; }
		public string Adr { get; }
		public string Email { get; }
		public string Phone { get; }
		public DpRegion Region { get; }
		public string RegionStr { get; }
		public CitizenStatus Status { get; }

		public int Ves { get; set; }

		public CitizenViewModel(int isn, string fio, string post, string city, string adr, string email, string phone, DpRegion region)
		{
			Isn = isn;
			Fio = fio;
			Post = post;
			City = city;
			Adr = adr;
			Email = email;
			Phone = phone;
			Region = region;
			RegionStr = Region?.ClassifName ?? string.Empty;
		}

		public List<string> GetFioArr()
		{
			string fio = Fio;

			// Repeated passes collapse runs of spaces, so four spaces become two and then one; the
			// split drops empty entries, so leading or trailing spaces produce no parts.
			while (fio.Contains("  "))
				fio = fio.Replace("  ", " ");

			return fio.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries).ToList();
		}
	}
}
