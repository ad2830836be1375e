/*
 * Copies a build output folder into a destination folder, skipping files whose size and time match
 * the destination's own log unless OverwriteAllFiles is set. InitializeFileTransporter must run
 * first: it picks the folder from the publish type and builds the FileTransporter that Publish
 * writes through. Publish reads the old log, uploads or skips each file, records results, can
 * delete files the output lost, and rewrites the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
	// Publishes the files under SourceFolder into the folder of its FileTransporter.
	public class Publisher
	{
		// The log that Upload Log leaves in the destination: a line a file, its name and its stamp.
		private const string DestinationLogName = "UploadLog.txt";

		public static Publisher Create(string publishType)
		{
			return new Publisher();
		}

		public PublishMethod Method
		{
			get { return PublishMethod.FileCopy; }
		}

		public bool OverwriteAllFiles { get; set; }
		public bool RemoveStaleFiles { get; set; }
		public string Host { get; set; }
		public string Directory { get; set; }
		public bool AnonymousLogin { get; set; }
		public bool BasicLogin { get; set; }
		public int Port { get; set; }
		public Url SourceFolder { get; set; }
		public Url ProjectFolder { get; set; }
		public UrlList Files { get; set; }
		public bool UploadLogFile { get; set; }
		public CatapultTargetFile Target { get; set; }
		public string ConnectionMode { get; set; }
		public Url Url { get; set; }
		public string SearchDestinationFileName { get; set; }
		public Url SearchDestinationUrl { get; set; }
		public FileTransporter FileTransporter { get; private set; }
		public Dictionary<string, string> UploadResults { get; } = new Dictionary<string, string>();
		public StringList RemovedFiles { get; } = new StringList();

		public void InitializeFileTransporter(string publishType, bool test)
		{
			// "elasticsearch" uses Url; other types parse Directory (null as empty) as a file
			// path, and "central" then takes the host's folder. ResolveUrl places relative paths
			// under the target's project.
			Url folder = publishType == "elasticsearch" ? Url : new Url(Directory ?? "", UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
			if (publishType == "central")
			{
				folder = ((IMadCloudServiceProvider)Application.Shared.PrimaryEditor.MainRootEditor).MadCloudProvider.HostPath;
			}
			FileTransporter = new FileTransporter(Target.Project.ResolveUrl(folder));
		}

		// Calls onFile before each file and stops when it answers false. Changes Only skips the files that the destination's
		// log has with the same stamp; Remove Stale deletes those that it has and the output no longer has.
		public void Publish(Func<string, bool> onFile)
		{
			string source = SourceFolder.ToFileSystemPath();
			if (!System.IO.Directory.Exists(source))
			{
				throw new DirectoryNotFoundException(string.Format(StringManager.Get(typeof(Publisher), 1, "The output folder {0} does not exist: build the target first."), source));
			}
			string logPath = FileTransporter.GetPath(DestinationLogName);
			// Each log line is "name<TAB>ticks:length"; with no log every file counts as changed
			// and none as stale.
			Dictionary<string, string> log = File.Exists(logPath) ? File.ReadAllLines(logPath).Select(x => x.Split('\t')).ToDictionary(x => x[0], x => x[1]) : new Dictionary<string, string>();
			Dictionary<string, string> stamps = new Dictionary<string, string>();
			foreach (Url file in Files.Where(x => x.ToString().StartsWith(SourceFolder.ToString())))
			{
				// Example: source ".../Output/HTML5/" and file
				// ".../Output/HTML5/Topics/Welcome.htm" give "Topics/Welcome.htm", the key in both
				// logs.
				string name = file.ToString().Substring(SourceFolder.ToString().Length).TrimStart('/');
				if (!onFile(name))
				{
					// Stopping here skips stale removal and leaves the log as it was.
					return;
				}
				FileInfo info = new FileInfo(file.ToFileSystemPath());
				// A change in either the write time or the length makes the stamp differ.
				stamps[name] = info.LastWriteTimeUtc.Ticks + ":" + info.Length;
				string logged;
				bool unchanged = !OverwriteAllFiles && log.TryGetValue(name, out logged) && logged == stamps[name];
				if (!unchanged)
				{
					FileTransporter.Upload(file, name);
				}
				UploadResults[name] = unchanged ? StringManager.Get(typeof(Publisher), 2, "Unchanged") : StringManager.Get(typeof(Publisher), 3, "Uploaded");
			}
			if (RemoveStaleFiles)
			{
				// Stale names are in the old log but were not met in this run; File.Delete does
				// nothing for a file already gone.
				foreach (string name in log.Keys.Except(stamps.Keys))
				{
					File.Delete(FileTransporter.GetPath(name));
					RemovedFiles.Add(name);
				}
			}
			if (UploadLogFile)
			{
				// Only this run's files are written, so the next run compares against them.
				File.WriteAllLines(logPath, stamps.Select(x => x.Key + "\t" + x.Value));
			}
		}
	}
}
