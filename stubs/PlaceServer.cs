// Stand-in for the program's own Place server (the web reference PlaceClient.localhost). It runs in
// the program's process and reads its store anew on each call from two plain data files next to the
// program: locations.txt (one location a line: user,latitude,N|S,longitude,E|W,time) and
// buildings.txt (one building a line: id,name,description,start lat,N|S,start lon,E|W,end lat,N|S,
// end lon,E|W).
namespace PlaceClient.localhost
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	public class Location
	{
		public string name;
		public double latitude;
		public double longitude;
		public string NSDir;
		public string EWDir;
		public string time;
	}

	public class AlertInfo
	{
		public int qid;
		public string user;
		public string info;
		public string target;
		public double slat;
		public char slatdir;
		public double slongi;
		public char slongidir;
		public double elat;
		public char elatdir;
		public double elongi;
		public char elongidir;
	}

	public class action
	{
		private static List<string[]> read(string file)
		{
			List<string[]> rows = new List<string[]>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)))
			{
				if (line.Trim().Length > 0)
				{
					rows.Add(line.Split(','));
				}
			}
			return rows;
		}

		private static double number(string text)
		{
			return double.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Each user's last 10 locations, oldest first, in a block of 10 slots per user (users in
		/// the order they first appear). A location's name is its slot digit followed by the user's
		/// name, so '0' starts a block; unused slots stay null.
		/// </summary>
		public Location[] allLocations()
		{
			List<string> users = new List<string>();
			Dictionary<string, List<Location>> trails = new Dictionary<string, List<Location>>();
			foreach (string[] row in read("locations.txt"))
			{
				string user = row[0].Trim();
				if (!trails.ContainsKey(user))
				{
					users.Add(user);
					trails[user] = new List<Location>();
				}
				Location l = new Location();
				l.latitude = number(row[1]);
				l.NSDir = row[2].Trim();
				l.longitude = number(row[3]);
				l.EWDir = row[4].Trim();
				l.time = row[5].Trim();
				trails[user].Add(l);
				if (trails[user].Count > 10)
				{
					trails[user].RemoveAt(0);
				}
			}
			Location[] dots = new Location[users.Count * 10];
			for (int u = 0; u < users.Count; u++)
			{
				List<Location> trail = trails[users[u]];
				for (int slot = 0; slot < trail.Count; slot++)
				{
					trail[slot].name = slot + users[u];
					dots[u * 10 + slot] = trail[slot];
				}
			}
			return dots;
		}

		public AlertInfo[] allBuildings()
		{
			List<AlertInfo> buildings = new List<AlertInfo>();
			foreach (string[] row in read("buildings.txt"))
			{
				AlertInfo b = new AlertInfo();
				b.qid = int.Parse(row[0]);
				b.target = row[1];
				b.info = row[2];
				b.slat = number(row[3]);
				b.slatdir = row[4].Trim()[0];
				b.slongi = number(row[5]);
				b.slongidir = row[6].Trim()[0];
				b.elat = number(row[7]);
				b.elatdir = row[8].Trim()[0];
				b.elongi = number(row[9]);
				b.elongidir = row[10].Trim()[0];
				buildings.Add(b);
			}
			return buildings.ToArray();
		}
	}
}
