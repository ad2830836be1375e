/*
 * Shows a project's publishing destinations in a grid, lets the user tick the ones to publish, and
 * uploads the target's output to each ticked destination and to its search destination.
 * LoadDestinations builds one row per destination file. GetControlCore and SetControlCore convert
 * between those rows and the TargetDestinationList kept in the dialog's property bag under
 * attribute_Destinations, so ticks survive reloads. StartUpload walks the ticked rows, calling
 * UploadTo and then UploadToSearchDestination once per language. These share mLogFile, which
 * receives and saves each success, and mFailedCount, which decides whether the success prompt
 * appears.
 */
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CoreKit;
using TELTATRO.PublishingKit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TELTATRO.CatapultPublishingKit
{
	/// <summary>
	/// Publisher must be assigned before the dialog initializes outside preview mode, because
	/// OnDialogInit and LoadDestinations read Publisher.Target and Publisher.Project straight away.
	/// </summary>
	public class PublishingDialog : Dialog
	{
		// local storage
		private TargetPublisher mPublisher;
		/// <summary>
		/// Reset to zero at the start of each StartUpload run and raised once per failed upload;
		/// the success prompt only appears while it is still zero.
		/// </summary>
		private int mFailedCount;
		/// <summary>
		/// Starts as the target's current upload log from OnDialogInit and is replaced by an empty
		/// log when StartUpload begins. Every successful upload writes its results here and saves
		/// it, and the View Log button is enabled only while its source file exists.
		/// </summary>
		private CatapultUploadLogFile mLogFile;

		private IContainer components;
		private Button mEdit;
		private DataGridView mDestinations;
		private Button mCancel;
		private Button mOK;
		private Button mViewLog;
		private Label mUploadLabel;

		public TargetPublisher Publisher
		{
			get { return mPublisher; }
			set { mPublisher = value; }
		}

		public PublishingDialog()
		{
			InitializeComponent();

			// Names the hidden Url column, which holds each row's destination file path, as the
			// grid's value column.
			SetControlProperty(mDestinations,"valueColumn","Url");

			HelpSystemCSHID = "Publish_Target_Dialog";
		}

		public override void InitLocalizedStrings()
		{
			base.InitLocalizedStrings();

			mEdit.Text = LocalizedStrings.Get(27,
				"Edit Destination");
			mCancel.Text = SharedStrings.DialogCancel;
			mOK.Text = LocalizedStrings.Get(28, "Start Publishing");
			mViewLog.Text = LocalizedStrings.Get(31, "View Last Log...");
			this.Text = LocalizedStrings.Get(32, "Publish Target");
			mUploadLabel.Text = LocalizedStrings.Get(35, "The “Upload Log” option must be enabled in order to enable the “Upload Changes Only” and “Remove Stale Files” options.");
		}

		/// <summary>
		/// Rebuilds every row from the project's non-search destination files, then reapplies the
		/// selection stored in the property bag. Files that fail to load are reported and skipped,
		/// so the grid can hold fewer rows than there are files.
		/// </summary>
		protected void LoadDestinations()
		{
			// fill the list of destination 
			CatapultProject project = mPublisher.Project;
			ClearList(mDestinations);
			UrlList destinationFiles = project.CollectNonSearchDestinations();

			DataGridViewRow defaultFlareTargetToShow = null;
			foreach (var destinationFile in destinationFiles)
			{
				var destination = project.TryLoadDestination(destinationFile);
				if (destination == null)
				{
					UA.ReportLastException(
						LocalizedStrings.Get(13,
							"Failed to load destination file"),
						project.ExecContext);
					continue;
				}

				string folder = destination.Url.ToFileSystemPath();
				string displayUrl = destination.PrettyTarget;
				// Only destinations of publish type "central" that are also flagged as resources
				// get the special handling below; other resource destinations are listed like
				// ordinary ones.
				bool isResource = destination.PublishType == "central" && destination.IsResource;
				
				if (isResource)
				{
					var sdProvider = TELTATRO.AppKit.Application.Shared.PrimaryEditor.MainRootEditor as IMadCloudServiceProvider;
					if (project == null || !project.ContentCentralId.HasValue)
						continue;				// When not connected, don't show Flare Online destinations				
					// A central resource row is shown only when the project has a ContentCentralId
					// and the editor's cloud provider exists and is logged in. Its folder is
					// blanked and its displayed URL becomes the provider's host path.
					if (sdProvider?.MadCloudProvider == null || sdProvider.MadCloudProvider.IsLoggedIn == false)
						continue;
					folder = string.Empty;
					displayUrl = sdProvider.MadCloudProvider.HostPath.ToFileSystemPath();
				}
					
				Url fileUrl = destinationFile.Clone();
				Url resourcesFolder = new Url("applanguage:", UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
				// The Destination key is the file path made relative to its root, which is
				// applanguage:Destinations for resources and the project's DestinationFolder
				// otherwise. The extension is removed and the first character dropped, so a
				// relative string "/Main" becomes "Main". GetControlCore rebuilds paths from this
				// key, so the two must stay in step.
				fileUrl.MakeRootFrom(destination.IsResource ? resourcesFolder.AddFolder("Destinations") : project.DestinationFolder);
				var dest = fileUrl.RemoveExtension().ToString().Substring(1);
				// AddRow values are positional and must follow the order in which OnDialogInit
				// adds the columns.
				var row = AddRow(mDestinations,
					dest,
					string.Empty,
					false,
					destination.UploadLogFile,
					destination.PublishChangedOnly,
					destination.RemoveStaleFiles,
					displayUrl,
					folder,
					destination.Comment,
					destinationFile.ToString(),
					destination.IsResource);
				// When several rows are central resources, only the last one added is remembered
				// for pinning.
				if (isResource)
					defaultFlareTargetToShow = row;
			}
			
			// Sorting happens first so that the remembered resource row can then be moved to index
			// 0, keeping it at the top whatever its name.
			mDestinations.Sort(mDestinations.Columns["Destination"], ListSortDirection.Ascending);
			if (defaultFlareTargetToShow != null)
			{
				mDestinations.Rows.Remove(defaultFlareTargetToShow);
				mDestinations.Rows.Insert(0, defaultFlareTargetToShow);
			}

			UpdateColumns(mDestinations);

			// Rows are rebuilt with Publish set to false, so the stored destination list is
			// applied afterwards to restore which rows are ticked and their search destinations.
			DialogPropertyPath propertyPath = new DialogPropertyPath("attribute_Destinations");
			object destinations = RootDialog.PropertyBag[propertyPath];
			SetControl(mDestinations, destinations);
		}

		/// <summary>
		/// Builds a TargetDestinationList from the rows whose Publish box is ticked; unticked rows
		/// are left out entirely. Publish and IsResource cells must hold bool values, or the casts
		/// throw. AddUnique keeps a duplicate destination from being added twice.
		/// </summary>
		public override object GetControlCore(Control c)
		{
			if (c == mDestinations)
			{
				TargetDestinationList destinationList = new TargetDestinationList();
				foreach (DataGridViewRow row in mDestinations.Rows)
				{
					string destination = (string)row.Cells["Destination"].Value;
					bool publish = (bool)row.Cells["Publish"].Value;
					string searchDestination = (string)row.Cells["SearchDestination"].Value;
					bool isResource = (bool)row.Cells["IsResource"].Value;
					if (publish)
                    {
						var resourcesFolder = new Url("applanguage:", UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
						// Resource rows are rooted at applanguage:, with their destination files
						// under its Destinations folder. Other rows use the project's base URL and
						// DestinationFolder. The search destination is always resolved in the
						// project's DestinationFolder.
						IUrl target = isResource ? resourcesFolder : Publisher.Target.Project.BaseUrl;
						IUrl destinationFolder = isResource ?  resourcesFolder.AddFolder("Destinations") : Publisher.Target.Project.DestinationFolder;
						Url destinationPath = new Url(destinationFolder, destination, CatapultDestinationFile.Extension);
						Url searchDestinationPath = new Url(Publisher.Target.Project.DestinationFolder, searchDestination, CatapultDestinationFile.Extension);
						TargetDestination dest = new TargetDestination(target, destinationFolder, destinationPath, publish, searchDestinationPath, Publisher.Target.Project.DestinationFolder, isResource, null);
						destinationList.AddUnique(dest);
					}
				}
				return destinationList;
			}
			return base.GetControlCore(c);
		}

		/// <summary>
		/// Applies a TargetDestinationList to the existing rows, matching each by its Destination
		/// string. A null list changes nothing. A row with no matching entry keeps its current
		/// Publish and SearchDestination values, and no rows are added or removed.
		/// </summary>
		public override void SetControlCore(Control c, object val)
		{
			if (c == mDestinations)
			{
				TargetDestinationList targetDestinations = (TargetDestinationList)val;
				if (targetDestinations != null)
				{
					foreach (DataGridViewRow row in this.mDestinations.Rows)
					{
						string currDestination = (string)row.Cells["Destination"].Value;
						TargetDestination targetDestination = targetDestinations.FirstOrDefault(x => x.Destination == currDestination);
						if (targetDestination != null)
						{
							row.Cells["Publish"].Value = targetDestination.Publish;
							row.Cells["SearchDestination"].Value = targetDestination.SearchDestination;
                        }

                        // Once we confirmed there is no way to set these options for FlareOnline, we can disable the checkboxes
                        if (CatapultDestinationFile.IsFlareOnlineDestination(currDestination) && (bool)row.Cells["IsResource"].Value)
                        {
                            ((DataGridViewDisableCheckBoxCell)(row.Cells["UploadLog"])).Enabled = false;
                            row.Cells["UploadLog"].ReadOnly = true;
                            ((DataGridViewDisableCheckBoxCell)(row.Cells["ChangedOnly"])).Enabled = false;
                            row.Cells["ChangedOnly"].ReadOnly = true;
                            ((DataGridViewDisableCheckBoxCell)(row.Cells["RemoveStale"])).Enabled = false;
                            row.Cells["RemoveStale"].ReadOnly = true;
                        }
                    }
				}
				return;
			}
			base.SetControlCore(c, val);
		}

		/// <summary>
		/// Ends any active edit and commits the pending cell value first, so the snapshot taken by
		/// GetControl includes a checkbox the user has just clicked. After LoadDestinations has
		/// applied the property bag, the snapshot is reapplied so unsaved ticks win over the stored
		/// ones.
		/// </summary>
		protected void Reload()
		{

			CommandRouter.EndEditing();
			mDestinations.CommitEdit(DataGridViewDataErrorContexts.Commit);

			object destinations = GetControl(mDestinations);
			LoadDestinations();

			SetControl(mDestinations, destinations);
		}

		/// <summary>
		/// Runs one publish pass over the ticked rows in grid order. A failed main upload stops the
		/// whole pass. A failed search upload stops only the remaining languages of that row, and
		/// the pass moves on to the next row.
		/// </summary>
		protected void StartUpload()
		{
			foreach (DataGridViewRow row in mDestinations.Rows)
			{
				row.Cells["Status"].Value = "";
			}

			CatapultTargetFile target = Publisher.Target;

			mFailedCount = 0;
			// A fresh empty log replaces the previous one, so View Log after this run shows only
			// this run's results.
			mLogFile = Publisher.Target.GetEmptyUploadLog();
			// Tracks the search destinations already uploaded in this run, so that a search
			// destination shared by several rows, or by several untranslated languages, is
			// uploaded only once.
			var alreadyUploadedDestinations = new TargetDestinationList();
			foreach (DataGridViewRow row in mDestinations.Rows)
			{
				if (GetCheckedAt(mDestinations, row.Index))
				{
					if (!UploadTo(row.Index))
					{
						++mFailedCount;
						break;
					}

					bool publish = (bool)row.Cells["Publish"].Value;
					string searchDestination = row.Cells["SearchDestination"].Value as string;
					Url searchDestinationFile = new Url(target.Project.DestinationFolder, searchDestination, CatapultDestinationFile.Extension);
					foreach (var language in target.TargetLanguages)
					{
						// Without TranslateOutput every language yields a null language and hence
						// the same key. Only the first iteration uploads; the later ones are
						// skipped by the ContainsDestination check.
						var destinationLanguage = target.TranslateOutput ? language : null;
						TargetDestination targetDestination = new TargetDestination(target.Project.BaseUrl, target.Project.DestinationFolder, searchDestinationFile, publish, null, null, false, destinationLanguage);
						if (!string.IsNullOrEmpty(searchDestination) && !alreadyUploadedDestinations.ContainsDestination(targetDestination))
						{
							// If the search destination is not generated per-languages, the SearchDestination generated for the first language will be reused
							if (destinationLanguage != null)
							{
								// LanguageOverride is set only for the duration of the search
								// upload and cleared straight after, before the result is checked,
								// so later uploads see the target's normal language.
								target.LanguageOverride = destinationLanguage;
							}

							bool searchUploadResult = UploadToSearchDestination(row, targetDestination);

							if (destinationLanguage != null)
							{
								target.LanguageOverride = null;
							}

							if (!searchUploadResult)
							{
								++mFailedCount;
								// This break leaves only the language loop; the outer loop
								// continues with the next ticked row.
								break;
							}
							alreadyUploadedDestinations.AddUnique(targetDestination);
						}
					}

				}
			}
			// The success prompt also requires that the dialog was not aborted; afterwards the
			// Cancel button is turned into a Close button.
			if (mFailedCount == 0 && !Aborted)
			{
				UA.Format(LocalizedStrings.Get(14,
					"Output successfully published.\n" + "\n" + "Do you want to see the log?"));
				if (UA.ConfirmYesNo())
				{
					OnControlClicked(mViewLog);
				}
				MakeCancelButtonCloseButton();
			}
		}

		/// <summary>
		/// Publishes the target's output folder to the destination file named in the given row and
		/// reports the outcome in the row's Status cell. It returns false when the file cannot be
		/// loaded or the progress dialog fails or is aborted, and in that case nothing is written
		/// to the log.
		/// </summary>
		protected bool UploadTo(int rowIndex)
		{
			IUrl destination = GetDestinationUrl(rowIndex);
			CatapultDestinationFile destFile = Publisher.Project.TryLoadDestination(destination);
			DataGridViewRow row = mDestinations.Rows[rowIndex];
			if (destFile == null)
			{
				row.Cells["Status"].Value = LocalizedStrings.Get(15,
					"Failed");
				UA.Format(LocalizedStrings.Get(16,
					"Failed to load destination file: [{0}]\n\n"),
					Publisher.Project.LastExceptionString);
				UA.ReportException();
				return false;
			}
			row.Cells["Status"].Value = LocalizedStrings.Get(17,
				"Publishing...");
			// The output file is loaded before the output folder's files are collected and before
			// the search destination is looked up.
			Publisher.Target.LoadOutputFile(null);
			UrlList files = FileSystem.Shared.CollectFiles(Publisher.Target.OutputFolder, "*.*",
				FileTreeOperation.IncludeChildren,
				HiddenAttributeOperation.Leave);
			var searchDestinationData = Publisher.Target.GetSearchDestinationFile(destination.ToUrl());

			TELTATRO.PublishingKit.Publisher publisher = TELTATRO.PublishingKit.Publisher.Create(destFile.PublishType);
			// The grid's "Upload Changes Only" box is inverted into OverwriteAllFiles, so an
			// unticked box means every file is uploaded. Convert.ToBoolean turns a null cell into
			// false.
			publisher.OverwriteAllFiles = !Convert.ToBoolean(row.Cells["ChangedOnly"].Value);
			publisher.RemoveStaleFiles = Convert.ToBoolean(row.Cells["RemoveStale"].Value);
			// HTTP POST publishers take their host from the destination's Database value; every
			// other method uses Host.
			publisher.Host = (publisher.Method == PublishMethod.HTTPPost ? destFile.Database : destFile.Host);
			publisher.Directory = destFile.Directory;
			publisher.AnonymousLogin = destFile.AnonymousLogin;
			publisher.BasicLogin = destFile.BasicLogin;
			publisher.Port = destFile.Port;
			publisher.SourceFolder = Publisher.Target.OutputFolder;
			publisher.ProjectFolder = Publisher.Project.SourceUrl.ToFolder();
			publisher.Files = files;
			publisher.UploadLogFile = Convert.ToBoolean(row.Cells["UploadLog"].Value);
			publisher.Target = Publisher.Target;
			publisher.ConnectionMode = destFile.ConnectionMode;
			publisher.Url = destFile.Url;
			publisher.SearchDestinationFileName = searchDestinationData?.NameWithoutExtension;
			// The search URL stays null when there is no search destination file or when it fails
			// to load.
			publisher.SearchDestinationUrl = searchDestinationData != null ? Publisher.Target.Project.TryLoadDestination(searchDestinationData)?.Url : null;
			publisher.InitializeFileTransporter(destFile.PublishType, false);
			Dictionary<string, string> settings = destFile.GetSettings();
			publisher.FileTransporter.ApplySettings(settings);
			Registry passwordRegistryRoot = destFile.GetDestinationRegistry();

			// The finally block disposes the password registry however the progress dialog ends,
			// whether it succeeds, fails, is aborted or throws.
			try
			{
				using (PublishProgressDialog progressDlg = new PublishProgressDialog())
				{
					progressDlg.Publisher = publisher;
					progressDlg.PasswordRegistryRoot = passwordRegistryRoot;
					progressDlg.ShowSuccess = false;
					progressDlg.Run(this);
					if (progressDlg.Failed || progressDlg.Aborted)
					{
						if (progressDlg.Aborted)
						{
							row.Cells["Status"].Value = LocalizedStrings.Get(18,
								"Aborted");
						}
						else
						{
							row.Cells["Status"].Value = LocalizedStrings.Get(15,
								"Failed");
						}
						return false;
					}
				}
			}
			finally
			{
				if (passwordRegistryRoot != null)
				{
					passwordRegistryRoot.Dispose();
				}
			}

			// Results are filed under the row's Destination text and saved after each destination,
			// so a pass that stops partway still leaves the finished uploads in the log.
			mLogFile.SetFiles((string)row.Cells["Destination"].Value, publisher.RemovedFiles, publisher.UploadResults);
			mLogFile.Save();
			Publisher.Project.OnPublishComplete(EventArgs.Empty);

			row.Cells["Status"].Value = LocalizedStrings.Get(20, "Done");
			return true;
		}
		
		/// <summary>
		/// Pushes the target's output to the row's search destination for the language held in
		/// targetDestination. It updates the same Status cell and log as UploadTo and returns false
		/// on a load failure, a failure or an abort.
		/// </summary>
		protected bool UploadToSearchDestination(DataGridViewRow row, TargetDestination targetDestination)
		{
			CatapultDestinationFile destFile = Publisher.Project.TryLoadDestination(targetDestination.DestinationPath);
			if (destFile == null)
			{
				row.Cells["Status"].Value = LocalizedStrings.Get(36,
					"Failed");
				UA.Format(LocalizedStrings.Get(37,
					"Failed to load destination file: [{0}]\n\n"),
					Publisher.Project.LastExceptionString);
				UA.ReportException();
				return false;
			}

			row.Cells["Status"].Value = LocalizedStrings.Get(38,
				"Publishing...");

			var filesToProcess = FileSystem.Shared.CollectFiles(Publisher.Target.OutputFolder, "*.*",
				FileTreeOperation.IncludeChildren,
				HiddenAttributeOperation.Leave);

			TELTATRO.PublishingKit.Publisher publisher = TELTATRO.PublishingKit.Publisher.Create(destFile.PublishType);

			CatapultTargetFile target = Publisher.Target;
			// With a language set, the source becomes that language's subfolder of the output
			// folder, for example OutputFolder/de for "de". The file list, however, is still
			// collected from the whole output folder.
			var sourceFolder = targetDestination.Language != null ? target.OutputFolder.AddFolder(targetDestination.Language) : target.OutputFolder;

			// The following parameters aren't really used for SearchDestination, but are required for Validation
			publisher.AnonymousLogin = true;
			publisher.SourceFolder = sourceFolder;
			publisher.Files = filesToProcess;
			publisher.UploadLogFile = true;
			publisher.Target = target;
			publisher.Url = destFile.Url;
			publisher.InitializeFileTransporter(destFile.PublishType, false);
			Dictionary<string, string> settings = destFile.GetSettings();
			publisher.FileTransporter.ApplySettings(settings);

			using (PublishProgressDialog progressDlg = new PublishProgressDialog())
			{
				progressDlg.Publisher = publisher;
				progressDlg.ShowSuccess = false;
				progressDlg.Run(this);
				if (progressDlg.Failed || progressDlg.Aborted)
				{
					if (progressDlg.Aborted)
					{
						row.Cells["Status"].Value = LocalizedStrings.Get(39,
							"Aborted");
					}
					else
					{
						row.Cells["Status"].Value = LocalizedStrings.Get(40,
							"Failed");
					}
					return false;
				}
			}

			// Log entries are keyed by the row's SearchDestination text, so every language
			// uploaded for a row writes under the same key.
			mLogFile.SetFiles((string)row.Cells["SearchDestination"].Value, publisher.RemovedFiles, publisher.UploadResults);
			mLogFile.Save();
			Publisher.Project.OnPublishComplete(EventArgs.Empty);

			row.Cells["Status"].Value = LocalizedStrings.Get(41, "Done");
			return true;
		}

		/// <summary>
		/// Reads the destination file path from the hidden Url column and resolves it against the
		/// project, giving the location TryLoadDestination and the Edit command expect.
		/// </summary>
		protected IUrl GetDestinationUrl(int row)
		{
			Url url = new Url(mDestinations.Rows[row].Cells["Url"].Value as string,
				UrlParseOptions.TreatAsFileSystemPathRelative,
				UriKind.RelativeOrAbsolute);
			return Publisher.Project.ResolveUrl(url);
		}

		/// <summary>
		/// Columns are created only on the first initialization, guarded by HasInit; their order
		/// must match the positional values passed to AddRow. In preview mode Publisher is not
		/// touched, so no log is read and no rows are loaded.
		/// </summary>
		protected override void OnDialogInit(EventArgs e)
		{
			base.OnDialogInit(e);
			SetControlDelimiter(mDestinations, "|");
			if (!HasInit)
			{
				DataGridViewTextBoxColumn destination = new DataGridViewTextBoxColumn();
				destination.Name = "Destination";
				destination.HeaderText = LocalizedStrings.Get(6,
					"Destination");
				destination.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
				destination.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				destination.ReadOnly = true;
				mDestinations.Columns.Add(destination);
				DataGridViewTextBoxColumn status = new DataGridViewTextBoxColumn();
				status.Name = "Status";
				status.HeaderText = LocalizedStrings.Get(22, "Status");
				status.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
				status.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				status.ReadOnly = true;
				mDestinations.Columns.Add(status);
				DataGridViewCheckBoxColumn publish = new DataGridViewCheckBoxColumn();
				publish.Name = "Publish";
				publish.HeaderText = LocalizedStrings.Get(23, "Publish");
				publish.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				publish.Resizable = DataGridViewTriState.False;
				publish.DefaultCellStyle = DataGridViewHelper.CreateInfoTextCellStyle();
				publish.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				mDestinations.Columns.Add(publish);
				DataGridViewDisableCheckBoxColumn uploadLog = new DataGridViewDisableCheckBoxColumn();
				uploadLog.Name = "UploadLog";
				uploadLog.HeaderText = LocalizedStrings.Get(19, "Upload Log");
				uploadLog.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				uploadLog.Resizable = DataGridViewTriState.False;
				uploadLog.DefaultCellStyle = DataGridViewHelper.CreateInfoTextCellStyle();
				uploadLog.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				mDestinations.Columns.Add(uploadLog);
				DataGridViewDisableCheckBoxColumn changedOnly = new DataGridViewDisableCheckBoxColumn();
				changedOnly.Name = "ChangedOnly";
				changedOnly.HeaderText = LocalizedStrings.Get(29, "Upload Changes Only");
				changedOnly.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				changedOnly.Resizable = DataGridViewTriState.False;
				changedOnly.DefaultCellStyle = DataGridViewHelper.CreateInfoTextCellStyle();
				changedOnly.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				mDestinations.Columns.Add(changedOnly);
				var removeStale = new DataGridViewDisableCheckBoxColumn();
				removeStale.Name = "RemoveStale";
				removeStale.HeaderText = LocalizedStrings.Get(30, "Remove Stale Files");
				removeStale.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
				removeStale.Resizable = DataGridViewTriState.False;
				removeStale.DefaultCellStyle = DataGridViewHelper.CreateInfoTextCellStyle();
				removeStale.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				mDestinations.Columns.Add(removeStale);
				DataGridViewTextBoxColumn url = new DataGridViewTextBoxColumn();
				url.Name = "Target";
				url.HeaderText = LocalizedStrings.Get(24, "Url");
				url.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				url.ReadOnly = true;
				url.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
				url.Resizable = DataGridViewTriState.True;
				mDestinations.Columns.Add(url);
                DataGridViewTextBoxColumn searchDestination = new DataGridViewTextBoxColumn();
                searchDestination.Name = "SearchDestination";
                searchDestination.HeaderText = LocalizedStrings.Get(42, "Elasticsearch Destination");
                searchDestination.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                searchDestination.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
                searchDestination.Resizable = DataGridViewTriState.True;
                mDestinations.Columns.Add(searchDestination);
                DataGridViewTextBoxColumn comment = new DataGridViewTextBoxColumn();
				comment.Name = "Comment";
				comment.HeaderText = LocalizedStrings.Get(25,
					"Comment");
				comment.ReadOnly = true;
				comment.MinimumWidth = DpiScaleHelper.GetScaledIntX(50);
				comment.Resizable = DataGridViewTriState.True;
				comment.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				mDestinations.Columns.Add(comment);
				DataGridViewTextBoxColumn relativeUrl = new DataGridViewTextBoxColumn();
				relativeUrl.Name = "Url";
				relativeUrl.ReadOnly = true;
				relativeUrl.Visible = false;
				relativeUrl.MinimumWidth = 50;
				mDestinations.Columns.Add(relativeUrl);
				DataGridViewCheckBoxColumn isResource = new DataGridViewCheckBoxColumn();
				isResource.Name = "IsResource";
				isResource.ReadOnly = true;
				isResource.Visible = false;
				mDestinations.Columns.Add(isResource);
			}
			// The change handler is hooked up before LoadDestinations, so the values written while
			// rows are added and reapplied also pass through it.
			if (!PreviewMode)
			{
				mLogFile = Publisher.Target.GetCurrentUploadLog();
				mDestinations.CellValueChanged += mDestinations_CellValueChanged;
				LoadDestinations();
			}
		}

		/// <summary>
		/// Keeps the "Upload Changes Only" and "Remove Stale Files" cells tied to "Upload Log".
		/// Turning the log off makes both read-only and clears them, and turning it back on only
		/// makes them editable again. The cast expects the UploadLog cell to hold a bool.
		/// </summary>
		private void mDestinations_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (mDestinations.Rows[e.RowIndex].Cells[e.ColumnIndex].OwningColumn.Name == "UploadLog")
			{
				var uploadLog = (bool)mDestinations.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
				mDestinations.Rows[e.RowIndex].Cells["ChangedOnly"].ReadOnly = !uploadLog;
				mDestinations.Rows[e.RowIndex].Cells["RemoveStale"].ReadOnly = !uploadLog;

				// If the Upload Logfile option changes to off, disable the Publish Changed Files Only and Remove State options
				if (!uploadLog)
				{
					mDestinations.Rows[e.RowIndex].Cells["ChangedOnly"].Value = false;
					mDestinations.Rows[e.RowIndex].Cells["RemoveStale"].Value = false;
				}
			}
		}

		protected override void OnDialogVisible(EventArgs e)
		{
			base.OnDialogVisible(e);
			mDestinations.Focus();
		}

		public override void OnFileSystemChangedOutside(System.IO.FileSystemEventArgs e)
		{
			// Any external change to a file with a destination extension reloads the grid, while
			// keeping the user's current ticks.
			var fileChanged = new Url(e.FullPath, UrlParseOptions.TreatAsFileSystemPathRelative, UriKind.RelativeOrAbsolute);
			if (fileChanged.HasExtensionIn(CatapultDestinationFile.ExtensionList))
			{
				Reload();
			}
		}

		protected override void OnSetPath(PropertyPath path, object val)
		{
			// A property path of attribute/Destinations is routed straight into the grid; any
			// other path falls through to the base class.
			if (path.TryGetAt(0) == "attribute" && path.TryGetAt(1) == "Destinations")
			{
				SetControl(mDestinations, val);
				return;
			}
			base.OnSetPath(path, val);
		}

		protected override bool OnControlClicked(Control c)
		{
			if (c == this.mViewLog)
			{
				using (PublishingLogDialog pubLogDlg = new PublishingLogDialog())
				{
					pubLogDlg.LogFile = mLogFile;
					pubLogDlg.Publisher = Publisher;
					pubLogDlg.Run(this);
				}
				return true;
			}
			// Edit works on the first selected row; OnUpdateUI enables it only when exactly one
			// non-resource row is selected. After opening the destination file in an editor, the
			// dialog closes with Cancel.
			if (c == mEdit)
			{
				IUrl url = GetDestinationUrl(mDestinations.SelectedRows[0].Index);
				CommandRouter.TryInvoke(FindCallerEditor(), this, new FileOpenThisFileCommand(url), null);
				CloseDialog(DialogResult.Cancel);
				return true;
			}
			if (c == mOK)
			{
				StartUpload();
				return true;
			}
			return base.OnControlClicked(c);
		}

		protected override void OnSelectedIndexChanged(Control c)
		{
			base.OnSelectedIndexChanged(c);
		}

		/// <summary>
		/// Update the UI, taking into account the current selection.
		/// </summary>
		protected override void OnUpdateUI(Control c)
		{
			string selected = GetControlString(mDestinations);
			// Edit is disabled for resource rows, and Start Publishing stays disabled until at
			// least one row is ticked.
			bool showSrcLoc = mDestinations.SelectedRows.Count == 1 &&
							  !(bool)mDestinations?.SelectedRows?[0]?.Cells["IsResource"].Value;
			mEdit.Enabled = selected != null && showSrcLoc;
			mOK.Enabled = CheckedCount(mDestinations) > 0;
			mViewLog.Enabled = mLogFile != null && mLogFile.SourceUrl.DoesFileExist();
			base.OnUpdateUI(c);
		}

		/// <summary>
		/// Every value change in the grid is written back to the property bag through RunOperation
		/// under the "Set Destination Set" label, which is where LoadDestinations reads it on the
		/// next reload.
		/// </summary>
		protected override void OnValueChanged(Control c)
		{
			if (c == mDestinations)
			{
				object value = GetControl(mDestinations);
				DialogPropertyPath path = new DialogPropertyPath("attribute_Destinations");
				RunOperation(path, value, LocalizedStrings.Get(26, "Set Destination Set"));
				return;
			}
			base.OnValueChanged(c);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the fixed layout. The texts set here are the untranslated defaults, which
		/// InitLocalizedStrings replaces with localized strings.
		/// </summary>
		private void InitializeComponent()
		{
			this.mEdit = new Button();
			this.mDestinations = new DataGridViewEx();
			this.mCancel = new Button();
			this.mOK = new Button();
			this.mViewLog = new Button();
			this.mUploadLabel = new Label();
			((ISupportInitialize)(this.mDestinations)).BeginInit();
			this.SuspendLayout();
			// 
			// mEdit
			// 
			this.mEdit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.mEdit.Location = new Point(13, 228);
			this.mEdit.Name = "mEdit";
			this.mEdit.Size = new Size(134, 22);
			this.mEdit.TabIndex = 4;
			this.mEdit.Text = "Edit Destination";
			// 
			// mDestinations
			// 
			this.mDestinations.AllowUserToAddRows = false;
			this.mDestinations.AllowUserToResizeRows = false;
			this.mDestinations.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mDestinations.BackgroundColor = SystemColors.Window;
			this.mDestinations.Location = new Point(13, 11);
			this.mDestinations.MultiSelect = false;
			this.mDestinations.Name = "mDestinations";
			this.mDestinations.RowHeadersVisible = false;
			this.mDestinations.RowHeadersWidth = 4;
			this.mDestinations.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.mDestinations.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.mDestinations.Size = new Size(724, 211);
			this.mDestinations.TabIndex = 0;
			// 
			// mCancel
			// 
			this.mCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.mCancel.DialogResult = DialogResult.Cancel;
			this.mCancel.Location = new Point(643, 270);
			this.mCancel.Name = "mCancel";
			this.mCancel.Size = new Size(94, 22);
			this.mCancel.TabIndex = 6;
			this.mCancel.Text = "Cancel";
			// 
			// mOK
			// 
			this.mOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.mOK.Location = new Point(503, 270);
			this.mOK.Name = "mOK";
			this.mOK.Size = new Size(134, 22);
			this.mOK.TabIndex = 5;
			this.mOK.Text = "Start Publishing";
			// 
			// mViewLog
			// 
			this.mViewLog.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.mViewLog.Location = new Point(603, 228);
			this.mViewLog.Name = "mViewLog";
			this.mViewLog.Size = new Size(134, 22);
			this.mViewLog.TabIndex = 2;
			this.mViewLog.Text = "View Last Log...";
			// 
			// mUploadLabel
			// 
			this.mUploadLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.mUploadLabel.Location = new Point(10, 257);
			this.mUploadLabel.Name = "mUploadLabel";
			this.mUploadLabel.Size = new Size(394, 39);
			this.mUploadLabel.TabIndex = 7;
			this.mUploadLabel.Text = "The “Upload Log” option must be enabled in order to enable the “Upload Changes Only” and “Remove Stale Files” options.";
			// 
			// PublishingDialog
			// 
			this.AcceptButton = this.mOK;
			this.CancelButton = this.mCancel;
			this.ClientSize = new Size(749, 309);
			this.Controls.Add(this.mUploadLabel);
			this.Controls.Add(this.mViewLog);
			this.Controls.Add(this.mOK);
			this.Controls.Add(this.mCancel);
			this.Controls.Add(this.mEdit);
			this.Controls.Add(this.mDestinations);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(583, 264);
			this.Name = "PublishingDialog";
			this.SizeGripStyle = SizeGripStyle.Show;
			this.Text = "Publish Target";
			((ISupportInitialize)(this.mDestinations)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
