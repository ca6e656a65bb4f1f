/*
 * Logs how often each tool runs on each machine through a web API and writes to a local CSV file
 * when the server cannot be reached. The constructor first replays and clears that CSV, then
 * resolves the machine and tool ids for this instance. The caller then sets nExecutions and calls
 * Record. Each id is looked up by name and, if missing, created with a POST and looked up again.
 * Every HTTP call blocks the calling thread until it finishes. Failures set errorMessage instead
 * of throwing. Other methods read whole server tables to total usage per tool over a range of day
 * numbers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Windows.Forms;

namespace EvnoMex
{
	public class UsageTracking
	{
		/// <summary>
		/// Only ever set to false, in the constructor; when true, each step shows its result in a
		/// MessageBox.
		/// </summary>
		bool okDebug;
		/// <summary>
		/// Holds only the latest failure, because each failure overwrites it. CopyCsvToServer
		/// clears it at the start and then appends one line for each malformed CSV line.
		/// </summary>
		public string errorMessage;
		/// <summary>
		/// MAC address of the computer where this tool is being used
		/// </summary>
		string macAddress;
		/// <summary>
		/// Server id of macAddress; -1 means it is not resolved, and Record then writes to the CSV
		/// instead of posting.
		/// </summary>
		int macAddressID;
		/// <summary>
		/// File name without extension, combined with csvFileDir both for appending and for replay.
		/// </summary>
		const string csvFileName = "usagetmp";

		string toolName;
		/// <summary>
		/// 0 means the tool is not resolved; Record needs a value above 0.
		/// </summary>
		byte toolID;
		/// <summary>
		/// Sent as the executed count by Record. The constructor sets it to 0, so the caller must
		/// set it before recording.
		/// </summary>
		public int nExecutions;

		string csvFileDir;

		public UsageTracking(string macAddress0, string toolName0, string csvFileDir0)
		{		
			okDebug = false;
			errorMessage = "";
			macAddress = macAddress0;
			toolName = toolName0;
			csvFileDir = csvFileDir0;
			// Every request path below is relative to this base, so it must end with a slash for
			// HttpClient to append paths like "tools/name" instead of replacing its last segment.
			UriBase = Environment.GetEnvironmentVariable("EVNOMEX_USAGE_API") ?? "http://usage-api.example/api/";       // Production

			// Transfer local csv file to server
			CopyCsvToServer();
			// The replay went through the same fields, so this instance's own are set back.
			macAddress = macAddress0;
			toolName = toolName0;
			// Runs after the restore above, because the replay leaves both ids set for the last
			// replayed line. Failure is not fatal here: the ids stay at -1 or 0 and Record falls
			// back to the CSV.
			GetAddMacAddressID();
			GetAddToolID();

			// Retrieve build number from server
			string webBuildNumber = "";
			// Any exception, including an unreachable server, leaves the web build number empty.
			// On success _build keeps the whole Build object.
			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri(UriBase);
					HttpResponseMessage response = client.GetAsync("Build").Result;
					if (response.IsSuccessStatusCode)
					{
						_build = response.Content.ReadAsAsync<Build>().Result;
						webBuildNumber = _build.Number;
					}
				}
			}
			catch
			{
				webBuildNumber = "";
			}

			// Retrieve build number from local .swidtag file
			string localBuildNumber = "";
			try
			{
				// Only the first .swidtag file in the current working directory is read, and only
				// its first line that contains the version tag.
				string[] sFileNames = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.swidtag");
				if (sFileNames.Length > 0)
				{
					string[] swidtag = File.ReadAllLines(sFileNames[0]);
					for (int i = 0; i < swidtag.Length; i++)
					{
						if (swidtag[i].Contains("<swid:name id=\"version_name\">"))
						{
							// The text between the first '>' and the next '<' is taken; for a line
							// <swid:name id="version_name">X</swid:name> this gives "X".
							string A = swidtag[i].Substring(swidtag[i].IndexOf(">") + 1);
							localBuildNumber = A.Substring(0, A.IndexOf("<"));
							swidtag = null;
							break;
						}
					}
				}
			}
			catch (Exception e)
			{
				localBuildNumber = "";
			}

			// Prepare for recording
			nExecutions = 0;
			// The day count computed here and the nExecutions reset just above both replace values
			// that the CSV replay wrote into the same fields.
			DateTime startDate = new DateTime(2015, 1, 1);
			// The cast truncates, so this is the number of whole days elapsed, the same for every
			// record made on one day.
			daysSince2015 = (int)(DateTime.Now.Subtract(startDate)).TotalDays;

		}
		/// <summary>
		/// Looks up first and adds only on failure. The second lookup supplies the id, because
		/// AddMacAddressID does not read it from its response. Returns whether an id was found.
		/// </summary>
		private bool GetAddMacAddressID()
		{
			bool okOK = GetMacAddressID();
			if (!okOK)
			{
				if ( AddMacAddressID()) okOK = GetMacAddressID();
			}
			return okOK;
		}

		private bool GetMacAddressID()
		{
			// Reset first, so that any failure below leaves the unresolved marker and not a
			// previous machine's id.
			macAddressID = -1;
			bool okGetAsync = false;
			// An empty macAddress sends no request and returns false.
			if (macAddress.Length > 0)
			{
				try
				{
					using (var client = new HttpClient())
					{
						client.BaseAddress = new Uri(UriBase);
						// The machine identifier goes straight into the URL path as
						// "macaddress/{value}".
						var response = client.GetAsync("macaddress/" + macAddress);
						response.Wait();
						var result = response.Result;
						if (result.IsSuccessStatusCode)
						{
							var readTask = result.Content.ReadAsAsync<Macaddress>();
							readTask.Wait();
							var foundMacaddress = readTask.Result;


							macAddressID = foundMacaddress.id;
							if (okDebug) MessageBox.Show("MacAddressID= " + macAddressID.ToString(), "Debug Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
							okGetAsync = true;
						}
						else
							errorMessage = "Error during request: " + result.StatusCode; 
					}
				}
				catch (Exception e)
				{ 
					errorMessage = "Error: " + e.Message; 
				}
			}
			return okGetAsync;
		}

		private bool AddMacAddressID()
		{
			bool isOk = false;
			try
			{
				using (var client = new HttpClient())
				{
					// A new entry gets a user text of a single space. GetUsageStats matches later
					// entries against that text.
					Macaddress newMacaddress = new Macaddress() { MacAddress = macAddress, user =" " }; 
					client.BaseAddress = new Uri(UriBase);
					var response = client.PostAsJsonAsync("macaddress", newMacaddress);
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						// The body is awaited but not used; the caller gets the new id from a
						// following GetMacAddressID.
						var readTask = result.Content.ReadAsAsync<Macaddress>();
						readTask.Wait();

						isOk = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e){ errorMessage = "Error: " + e.Message; }
			return isOk;
		}

		/// <summary>
		///  Try to get it from the cloud.
		///  If not possible (ToolID not existing), add it (toolID = 0).
		/// </summary>
		/// <returns></returns>
		private bool GetAddToolID()
		{
			// Same look up, add and look up again order as GetAddMacAddressID, applied to the
			// tools table.
			bool okOK = GetToolID();
			if (!okOK) {
				if ( AddToolID()) okOK = GetToolID();
			}
			return okOK;
		}
		private bool GetToolID()
		{
			// 0 is the unresolved marker that Record checks. A failed lookup leaves it in place.
			toolID = 0;
			bool okGetAsync = false;
			if (toolName.Length > 0)
			{
				try
				{
					using (var client = new HttpClient())
					{
						client.BaseAddress = new Uri(UriBase);
						var response = client.GetAsync("tools/" + toolName);
						response.Wait();
						var result = response.Result;
						if (result.IsSuccessStatusCode)
						{
							var readTask = result.Content.ReadAsAsync<Tools>();
							readTask.Wait();
							var foundTool = readTask.Result;


							toolID = foundTool.id;
							// Keeps the server's date for this tool in version; no other method
							// here reads it.
							version = foundTool.date;
							if (okDebug) MessageBox.Show("MacAddressID= " + macAddressID.ToString(), "Debug Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
							okGetAsync = true;
						}
						else
							errorMessage = "Error during request: " + result.StatusCode;
					}
				}
				catch (Exception e) { errorMessage = "Error: " + e.Message; }
			}
			return okGetAsync;
		}

		private bool AddToolID()
		{
			bool isOk = false;
			try
			{
				using (var client = new HttpClient())
				{
					// New tools are created with a fixed early date as a placeholder, which
					// UpdateToolDateTime can later replace.
					Tools newTool = new Tools() { name = toolName, date = new DateTime(1900, 1, 1, 0, 0, 0) };
					client.BaseAddress = new Uri(UriBase);
					var response = client.PostAsJsonAsync("tools", newTool);
					response.Wait();

					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<Tools>();
						readTask.Wait();

						isOk = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }
			return isOk;
		}

		/// <summary>
		/// Sends a PUT keyed by the given name, not by this instance's toolName or toolID. It
		/// returns true only on a success status, and sets errorMessage otherwise.
		/// </summary>
		public bool UpdateToolDateTime(DateTime newDate, string ToolName)
		{
			bool isOk = false;
			try
			{
				using (var client = new HttpClient())
				{
					Tools tuu = new Tools() { name = ToolName, date = newDate };
					client.BaseAddress = new Uri(UriBase);
					var response = client.PutAsJsonAsync("tools", tuu);
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<Tools>();
						readTask.Wait();
						isOk = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }

			return isOk;
		}

		
		private int daysSince2015;
		private DateTime version;
		private Build _build;

		string UriBase;

		/// <summary>
		/// Posts one row of machine id, tool id, day number and nExecutions. It uses whatever the
		/// fields hold, which is also how CopyCsvToServer sends replayed lines.
		/// </summary>
		public bool Record()
		{

			bool recordAsyncOK = false;
			// Without both resolved ids nothing is posted, and the row goes straight to the CSV.
			if (macAddressID > -1 && toolID > 0)
			{
				try
				{
					using (var client = new HttpClient())
					{
						ToolUsage tu = new ToolUsage() { macid = macAddressID, toolid = toolID, days2015 = daysSince2015, executed = nExecutions};
						client.BaseAddress = new Uri(UriBase);
						var response = client.PostAsJsonAsync("toolsusage", tu);
						response.Wait();
						var result = response.Result;
						if (result.IsSuccessStatusCode)
						{
							var readTask = result.Content.ReadAsAsync<ToolUsage>();
							readTask.Wait();
							recordAsyncOK = true;
						}
						else
							errorMessage = "Error during request: " + result.StatusCode;
					}
				}
				catch (Exception e) { errorMessage = "Error: " + e.Message; }
			}
			// Any failure, including unresolved ids, an error status or an exception, appends the
			// same data to the local CSV. A false return therefore still means the row was kept
			// locally unless the file write also failed.
			if (!recordAsyncOK) RecordCsv();
			return recordAsyncOK;
		}

		/// <summary>
		/// Writes macAddress,toolName,days,executions. These are the four comma-separated fields
		/// CopyCsvToServer expects, and it does not add a header line.
		/// </summary>
		private void RecordCsv()
		{
			try
			{
				if (!Directory.Exists(csvFileDir)) Directory.CreateDirectory(csvFileDir);
				string filePath = Path.Combine(csvFileDir, csvFileName);
				// Appends to an existing file and creates it otherwise, so rows from many runs
				// build up until a replay clears them.
				bool append = File.Exists(filePath);
				StreamWriter sw = new StreamWriter(filePath, append);
				string line = macAddress + "," + toolName + "," + daysSince2015.ToString() + "," + nExecutions.ToString();
				sw.WriteLine(line);
				sw.Close();
				if (okDebug) MessageBox.Show("Line= " + line + Environment.NewLine +
					"Recorded succesfully!", "Debug Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			catch (Exception e)
			{
				errorMessage = "Error: " + e.Message;
				if (okDebug) MessageBox.Show(errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


		/// <summary>
		/// Reads every non-empty line of the CSV and keeps only those with exactly four
		/// comma-separated fields. For each kept line it loads the fields into this instance,
		/// resolves the ids and records it. The file is then deleted or cut down to the failed
		/// lines.
		/// </summary>
		private void CopyCsvToServer()
		{
			errorMessage = "";
			string filePath = Path.Combine(csvFileDir, csvFileName);
			if (File.Exists(filePath))
			{

				System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();

				try
				{
					StreamReader sr = new StreamReader(filePath);
					while (!sr.EndOfStream)
					{
						string line = sr.ReadLine();
						if (!string.IsNullOrEmpty(line))
						{
							string[] data = line.Split(new char[] { ',' });
							// A name that itself contains a comma gives more than four fields.
							// Such a line is reported in errorMessage and not replayed.
							if (data.Length == 4)
							{
								lines.Add(line);
							}
							else errorMessage += "Line: '"+ line + "' has not 4 comma separated values." + Environment.NewLine;
						}
					}
					sr.Close();
					if (okDebug) MessageBox.Show(errorMessage + lines.Count.ToString() + " lines read succesfully from usagetmp", "Debug Info", MessageBoxButtons.OK, MessageBoxIcon.Error);

				}
				catch (Exception e)
				{
					errorMessage = "Error: " + e.Message;
					if (okDebug)
					{
						MessageBox.Show( errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// When no valid lines were read, including a file that has only malformed lines or
				// could not be read, the file is deleted.
				if (lines.Count > 0)
				{
					bool[] ok = new bool[lines.Count];
					int totalProcessed = 0;
					for (int i=0; i< lines.Count; i++)
					{
						string[] data = lines[i].Split(new char[] { ',' });
						try
						{
							macAddress = data[0];
							toolName = data[1];
							daysSince2015 = int.Parse(data[2]);
							nExecutions = int.Parse(data[3]);
							// The && stops at the first failing step, so Record runs only when
							// both ids were resolved. A parse error in the day or count field
							// marks the line as failed.
							ok[i] = GetAddMacAddressID() && GetAddToolID() && Record();
						}
						catch
						{
							ok[i] = false;
						}
						if (ok[i]) totalProcessed = totalProcessed + 1;
					}
					// The file is deleted only when every kept line was sent. Otherwise it is
					// rewritten below.
					if (totalProcessed == lines.Count) deleteCsvFile();
					else
					{
						try
						{
							// This overwrites rather than appends, so the file ends up holding
							// only the valid lines that failed. Malformed lines were never added
							// to the list and are left out.
							StreamWriter sw = new StreamWriter(filePath);
							for (int i = 0; i < lines.Count; i++)
							{
								if (!ok[i])
								{
									sw.WriteLine(lines[i]);
								}
							}
							sw.Close();
							if (okDebug) MessageBox.Show((lines.Count - totalProcessed).ToString() + " lines left in csv file", "Debug Message", MessageBoxButtons.OK, MessageBoxIcon.Information);

						}
						catch (Exception e)
						{
							errorMessage = "Error: " + e.Message;
							if (okDebug)
							{
								MessageBox.Show(errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
							}

						}
					}
				}
				else deleteCsvFile();


			}
		}

		/// <summary>
		/// Returns false and sets errorMessage when the delete throws. File.Delete does not throw
		/// for a file that does not exist.
		/// </summary>
		private bool deleteCsvFile()
		{
			try
			{
				File.Delete(Path.Combine(csvFileDir, csvFileName));
				return true;
			}
			catch (Exception e)
			{
				errorMessage = "Error: " + e.Message;
				if (okDebug) MessageBox.Show(errorMessage, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

		}




		/// <summary>
		///  GET TABLES
		/// </summary>
		/// <returns></returns>
		private bool GetMacAddressTable( out int[] mAid, out string[] mAname, out string[] mAuser)
		{
			// Empty arrays are set before the request so the out values are defined even when the
			// call fails.
			mAid = new int[] { };
			mAname = new string[] { };
			mAuser = new string[] { };
			bool okGetAsync = false;
			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri(UriBase);
					var response = client.GetAsync("macaddress");
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<Macaddress[]>();
						readTask.Wait();
						var foundMacaddress = readTask.Result;
						mAid = new int[foundMacaddress.Length];
						mAname = new string[foundMacaddress.Length];
						mAuser = new string[foundMacaddress.Length];
						int i = 0;
						foreach (Macaddress ma in foundMacaddress)
						{
							mAid[i] = ma.id;
							mAname[i] = ma.MacAddress;
							mAuser[i] = ma.user;
							i++;
						}
						okGetAsync = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }
			return okGetAsync;
		}
		/// <summary>
		/// Returns tool ids and names in parallel arrays, in the order the server sent them.
		/// </summary>
		private bool GetToolsTable(out int[] tid, out string[] tname)
		{
			tid = new int[] { };
			tname = new string[] { };
			bool okGetAsync = false;
			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri(UriBase);
					var response = client.GetAsync("tools");
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<Tools[]>();
						readTask.Wait();
						var foundTool = readTask.Result;
						tid = new int[foundTool.Length];
						tname = new string[foundTool.Length];
						int i = 0;
						foreach (Tools t in foundTool)
						{
							tid[i] = t.id;
							tname[i] = t.name;
							i++;
						}
						okGetAsync = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }
			return okGetAsync;
		}
		/// <summary>
		/// The five out arrays are parallel, one entry per usage row; tUid holds each row's own id.
		/// </summary>
		private bool GetToolUsageTable(out int[] tUmid, out int[] tUtid, out int[] tUd2015, out int[] tUexe, out int[] tUid)
		{
			tUmid = new int[] { };
			tUtid = new int[] { };
			tUd2015 = new int[] { };
			tUexe = new int[] { };
			tUid = new int[] { };
			bool okGetAsync = false;
			try
			{
				using (var client = new HttpClient())
				{
					client.BaseAddress = new Uri(UriBase);
					var response = client.GetAsync("toolsusage");
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<ToolUsage[]>();
						readTask.Wait();
						var foundTuu = readTask.Result;
						tUmid = new int[foundTuu.Length];
						tUtid = new int[foundTuu.Length];
						tUd2015 = new int[foundTuu.Length];
						tUexe = new int[foundTuu.Length];
						tUid = new int[foundTuu.Length];
						int i = 0;
						foreach (ToolUsage tuu in foundTuu)
						{
							tUmid[i] = tuu.macid;
							tUtid[i] = tuu.toolid;
							tUd2015[i] = tuu.days2015;
							tUexe[i] = tuu.executed;
							tUid[i] = tuu.id;
							i++;
						}
						okGetAsync = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }
			return okGetAsync;
		}
		/// opMacAdddress = 0 exact match, 1 match with GARTENIX, 2 match without GARTENIX
		public bool GetUsageStats(int opMacAddress, int tUd2015min, int tUd2015max, out string[] tname0, out int[] nSessions, out int[] nExec, out int[] nPCs, out int nPCsTotal)
		{
			// Every output starts empty or zero, so callers get defined values even when a table
			// fails to load.
			tname0 = new string[]{ };
			nSessions = new int[] { };
			nExec = new int[] { };
			nPCs = new int[] { };
			nPCsTotal = 0;

			bool okGetAsync = GetMacAddressTable( out int[] mAid, out string[] mAname, out string[] mAuser);
			if (okGetAsync)
			{
				// Determine GARTENIX and non GARTENIX ids
				bool[] mALAGO = new bool[mAid.Length];
				// Marks entries whose user text starts with the fixed prefix checked below.
				// Options 1 and 2 keep or drop exactly those entries.
				if (opMacAddress == 1 || opMacAddress==2)
				{
					for (int i = 0; i < mAid.Length; i++)
					{
						// True only when the user text starts with GARTENIX, ignoring case. For
						// option 0 the array stays all false and is not read.
						mALAGO[i] = mAuser[i].IndexOf("GARTENIX", StringComparison.OrdinalIgnoreCase) == 0;
					}
				}
				// Each table loads only if the previous one did. A failure stops here and returns
				// false with errorMessage set.
				okGetAsync = GetToolsTable( out int[] tid, out string[] tname);
				if (okGetAsync)
				{

					okGetAsync = GetToolUsageTable( out int[] tUmid, out int[] tUtid, out int[] tUd2015, out int[] tUexe, out int[] tUid);
					if (okGetAsync)
					{
						tname0 = tname;
						nSessions = new int[tname.Length];
						nExec = new int[tname.Length];
						nPCs = new int[tname.Length];
						// One flag per machine and tool pair, so a machine is counted once per
						// tool however many rows it has.
						bool[,] PCused = new bool[mAid.Length, tname.Length];
						for (int i = 0; i < tUid.Length; i++)
						{
							// Both limits are inclusive day numbers.
							bool ok = tUd2015min <= tUd2015[i] && tUd2015[i] <= tUd2015max;
							if (ok)
							{

								// Usage rows whose machine id is not in the table are skipped.
								int iMA = GetArrayIndexFromDatabaseIndex(tUmid[i], mAid);
								ok = iMA >= 0;
								if (ok)
								{
									string mA = mAname[iMA];
									bool mAisGARTENIX = mALAGO[iMA];
									// Option 0 keeps only rows for this instance's own macAddress,
									// compared ignoring case. Any value other than 0, 1 or 2 keeps
									// every row.
									if (opMacAddress == 0)
									{
										ok = macAddress.Equals(mA, StringComparison.OrdinalIgnoreCase);
									}
									else if (opMacAddress == 1)
									{
										ok = mAisGARTENIX;
									}
									else if (opMacAddress == 2)
									{
										ok = !mAisGARTENIX;
									}
									if (ok)
									{
										int iT = GetArrayIndexFromDatabaseIndexToolID(tUtid[i], tid);
										ok = iT >= 0;
										if (ok)
										{
											// A session is one usage row; nExec adds up that row's
											// executed count. Two rows for one tool with counts 3
											// and 5 give nSessions 2 and nExec 8.
											nSessions[iT] = nSessions[iT] + 1;
											nExec[iT] = nExec[iT] + tUexe[i];
											PCused[iMA, iT] = true;
										}
									}
								}
							}
						}
						// nPCs[iT] counts the machines that used tool iT. nPCsTotal counts the
						// machines that used any tool, so one machine that ran two tools adds 1 to
						// each nPCs entry but only 1 to the total.
						for (int iMA = 0; iMA < mAid.Length; iMA++)
						{
							bool PCused1 = false;
							for (int iT = 0; iT < tname.Length; iT++)
							{
								if (PCused[iMA, iT])
								{
									nPCs[iT] = nPCs[iT] + 1;
									PCused1 = true;
								}
							}
							if (PCused1) nPCsTotal = nPCsTotal + 1;
						}

					}
				}

			}
			return okGetAsync;
		}
		/// <summary>
		/// This function returns the array index given a primary key
		/// </summary>
		/// <param name="DBIndex"></param>
		/// <param name="DBIndexArray"></param>
		/// <returns></returns>
		private int GetArrayIndexFromDatabaseIndex(int DBIndex, int[] DBIndexArray)
		{
			// Starts at DBIndex-1, which assumes ascending ids near 1..n, and clamps that start
			// into range. It then scans forward past smaller ids and back past larger ones. For
			// ids {1,2,5,6} and 5 the start 4 becomes 3; the value 6 steps back to index 2, which
			// matches.
			int Res = DBIndex - 1; if (Res < 0) Res = 0; else if (Res >= DBIndexArray.Length) Res = DBIndexArray.Length - 1;
			while (Res < DBIndexArray.Length && DBIndexArray[Res] < DBIndex) Res++;
			if (Res >= DBIndexArray.Length) Res = -1;
			else 
				while (Res >= 0 && DBIndexArray[Res] > DBIndex) Res--;
			// An id missing from the table, between two others, is not taken for its neighbour.
			if (Res < 0 || DBIndexArray[Res] != DBIndex) Res = -1;
			return Res;
		}
		/// <summary>
		/// This function returns the array index given ToolID
		/// </summary>
		/// <param name="DBIndex"></param>
		/// <param name="DBIndexArray"></param>
		/// <returns></returns>
		/// 
		private int GetArrayIndexFromDatabaseIndexToolID(int DBIndex, int[] DBIndexArray)
		{
			// Binary search that requires ascending ids. For ids {2,4,7} and target 7, M=1 moves
			// lower to 2, then M=2 matches.
			int lower = 0;
			int upper = DBIndexArray.Length - 1;
			while (lower <= upper)
			{
				// Halving the sum of two non-negative ints and flooring gives the middle index
				// rounded down.
				int M = (int)Math.Floor((lower + upper) / 2.0);
				if (DBIndexArray[M] < DBIndex) lower = M + 1;
				else if (DBIndexArray[M] > DBIndex) upper = M - 1;
				else return M;
			}
			return -1;
		}

		/// <summary>
		/// Reads the version from the first .swidtag file in a fixed folder and PUTs it to the
		/// "Build" endpoint.
		/// </summary>
		public bool UpdateBuildNumber()
		{
			string[] swidtag;
			try
			{
				string[] sFileNames = Directory.GetFiles(@"L:\VS2019\GartenixToolBox\Setup_GartenixToolBox", "*.swidtag");
				// A folder with no .swidtag file makes sFileNames[0] throw. This is caught and
				// returns false without sending.
				swidtag = File.ReadAllLines(sFileNames[0]);
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; return false; }
			int i = 0;
			string buildNumber = "";
			// Uses the same text between the first '>' and the next '<' as the constructor, but
			// trims before the check.
			while (i < swidtag.Length)
			{
				if (swidtag[i].Trim().Contains("<swid:name id=\"version_name\">"))
				{
					buildNumber = swidtag[i].Substring(swidtag[i].IndexOf(">") + 1);
					buildNumber = buildNumber.Substring(0, buildNumber.IndexOf("<"));
					break;
				}
				i++;
			}
			bool isOk = false;
			try
			{
				using (var client = new HttpClient())
				{
					// If no line held the tag, buildNumber is still empty here and is sent as it
					// is.
					Build newBuild = new Build() { Number = buildNumber };
					client.BaseAddress = new Uri(UriBase);
					var response = client.PutAsJsonAsync("Build", newBuild);
					response.Wait();
					var result = response.Result;
					if (result.IsSuccessStatusCode)
					{
						var readTask = result.Content.ReadAsAsync<Build>();
						readTask.Wait();
						isOk = true;
					}
					else
						errorMessage = "Error during request: " + result.StatusCode;
				}
			}
			catch (Exception e) { errorMessage = "Error: " + e.Message; }
			return isOk;
		}

	}
}
