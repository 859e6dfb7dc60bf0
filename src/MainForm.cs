/*
 * Runs the main editor window, which moves between having no file open, editing a project, editing
 * a show and editing a playlist, plus the playing and paused form of each. OnStateChange is the
 * one place that reconfigures menus, toolbars and the right-hand panel for a mode, and the open,
 * new, play, pause, stop and close handlers all go through it. A ControllerBase player does the
 * playback, and its time and end-of-play events are marshalled back through mMainThread before
 * controls change. Files picked in the browser are previewed through an ImageReader, with the
 * first 100 frames read at once and the rest on a background thread, while a ProjectorPump mirrors
 * the preview to the chosen projector during editing. Language, recent files, window bounds and
 * display choices are read from and saved to the shared SpaghettiConfiguration instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using WMPLib;

using Spaghetti.Dmx;
using Spaghetti.Effects;
using Spaghetti.Projects;

using HI.Common;
using HI.Common.Configuration;

class MainForm : Form
{
	/// <summary>
	/// The open project. LoadProject and NewProjectMenu set it; the None, ShowEditing and
	/// PlaylistEditing transitions clear it. The effect, undo and cue handlers assume it is set.
	/// </summary>
	Project mProject;
	PlaylistEditor mPlaylistEditor;
	/// <summary>
	/// Show loaded by LoadShow or by the playlist loop. State changes do not clear it, so
	/// MappingsMenuClick can fall back to it when no project is open.
	/// </summary>
	Spaghetti.Projects.Show mShow;
	/// <summary>
	/// Current playback controller. PlayClick or PlaybackFinished creates it, and PlaybackFinished
	/// detaches its four handlers and sets it back to null.
	/// </summary>
	ControllerBase mPlayer;
	VideoWindow mVideoWindow;
	/// <summary>
	/// Current mode. Only concrete modes are stored here, because the Play, Pause and Stop requests
	/// in OnStateChange recurse to a concrete mode instead of assigning themselves.
	/// </summary>
	PlaybackMode mState;
	/// <summary>
	/// Folder the browser shows outside a project. The constructor falls back to the personal
	/// folder when the configured path does not exist.
	/// </summary>
	string mILDAPath;
	/// <summary>
	/// Background thread that appends the remaining frames of the opened file to the preview.
	/// FileBrowserFileOpened stops and joins it through mStopLoader before it opens another file.
	/// </summary>
	Thread mLoaderThread;
	/// <summary>
	/// Reader shared with LoaderThreadProc. The thread closes it when it ends, or
	/// FileBrowserFileOpened closes it directly when the first read did not return exactly 100
	/// frames.
	/// </summary>
	ImageReader mImageReader;
	/// <summary>
	/// Floor of 200 for the top pane of mEffectsSplitContainer. EffectsSplitContainerSizeChanged
	/// never sets Panel1MinSize below it.
	/// </summary>
	int mMinPanel1Size;
	/// <summary>
	/// Sends preview frames to the projector named in mProjectorName. EnablePreviewOutput creates
	/// and releases it, and it exists only while output is checked in the None or ProjectEditing
	/// mode.
	/// </summary>
	ProjectorPump mProjectorPump;
	/// <summary>
	/// Overlay forms covering every screen except the chosen video display while full screen is on.
	/// It is null when full screen is off.
	/// </summary>
	List<ScreenOverlayForm> mScreenOverlays;
	/// <summary>
	/// True from mouse-down on the show time track bar until a seek is issued, so that playback
	/// time updates do not move the thumb while the user drags it.
	/// </summary>
	bool mSettingTime;
	/// <summary>
	/// Records which source last drove the preview, a browsed file or a timeline route.
	/// PreviewRouteChanged forwards to the projector only in the file case.
	/// </summary>
	OutputStateKind mOutputState;
	/// <summary>
	/// Synchronization context captured on the thread that builds the form. Playback callbacks post
	/// or send through it to reach that thread's controls.
	/// </summary>
	SynchronizationContext mMainThread;
	/// <summary>
	/// Set by StopClick and cleared by PlayClick. When PlaybackFinished sees it set, it neither
	/// advances the playlist nor repeats the show.
	/// </summary>
	bool mStopRequested;
	IContainer components;

	AutoResetEvent mProjectorNameChanged = new AutoResetEvent(false);
	/// <summary>
	/// Projector chosen in the combo while no file or a project is open. It starts empty, which
	/// still counts as non-null for EnablePreviewOutput.
	/// </summary>
	string mProjectorName = string.Empty;
	/// <summary>
	/// Projector of the running show whose frames PlayerFrameReady draws in the preview. Each load
	/// resets it to the show's first projector name.
	/// </summary>
	string mShowProjectorName = string.Empty;
	/// <summary>
	/// Signalled to make LoaderThreadProc leave its loop. It is reset after the join so the next
	/// loader starts unsignalled.
	/// </summary>
	ManualResetEvent mStopLoader = new ManualResetEvent(false);
	/// <summary>
	/// One editor instance per effect configuration panel type, all docked in mViewPanel and hidden
	/// until they are selected. FindEffectEditor matches them by exact runtime type.
	/// </summary>
	List<IEffectEditor> mEffectEditors = new List<IEffectEditor>();
	/// <summary>
	/// Time of the previous mouse-up on the track bar. A second release within 100 ms of it is
	/// ignored.
	/// </summary>
	DateTime lastTrackbarRelease = DateTime.MinValue;

	MenuStrip mMainMenu;
	ToolStripMenuItem mFileMenu;
	ToolStripMenuItem mOpenMenu;
	ToolStripMenuItem mSaveMenu;
	ToolStripMenuItem mPlayMenu;
	ToolStripMenuItem mStopMenu;
	ToolStripMenuItem mExitMenu;
	ToolStripMenuItem mHelpMenu;
	ToolStripMenuItem mAboutMenu;
	ToolStripMenuItem mOptionsMenu;
	ToolStripMenuItem mOutputMenu;
	ToolStripMenuItem mProjectorSettingsMenu;
	ShowOptions mShowControlTablet;
	SplitContainer mMainSplitContainer;
	ToolStripMenuItem mNewMenu;
	ToolStripSeparator mFileSeparator1;
	ToolStripContainer mToolStripContainer;
	ToolStrip mMainToolStrip;
	ToolStripButton mPlayButton;
	ToolStripButton mStopButton;
	ToolStripButton mOutputButton;
	ToolStripSeparator mToolStripSeparator2;
	ToolStripContainer mEffectsContainer;
	ToolStripMenuItem mProjectSettingsMenu;
	StatusStrip mStatusStrip;
	ToolStripStatusLabel mCurrentState;
	ToolStripButton mOpenButton;
	ToolStripButton mSaveButton;
	ToolStripSeparator mToolStripSeparator1;
	ToolStripMenuItem mRepeatShowsMenu;
	ToolStripMenuItem mSaveAsMenu;
	ToolStripSeparator mFileSeparator2;
	ToolStripMenuItem mNewProjectMenu;
	ToolStripMenuItem mNewPlaylistMenu;
	ToolStripMenuItem mSavePlaylistMenu;
	MapRenderControl mPreview;
	ToolStripContainer mEffectListContainer;
	ToolStrip mEffectListToolStrip;
	ToolStripButton mMoveUpButton;
	ToolStripButton mMoveDownButton;
	ToolStripButton mRemoveEffectButton;
	ColumnHeader mEffectColumn;
	ImageList mEffectImages;
	ToolStrip mAddEffectToolStrip;
	ToolStripButton mAddRotateButton;
	ToolStripButton mAddRotateToAngleButton;
	ToolStripButton mAddScaleTranslateButton;
	ToolStripButton mAddColorChangeButton;
	ToolStripButton mAddWavesButton;
	ToolStripButton mAddFadeButton;
	ToolStripButton mAddDrawButton;
	Panel mViewPanel;
	AnimationEditor mAnimationEditor;
	ToolStripMenuItem mInfoMenu;
	ToolStripSeparator mHelpSeparator;
	SplitContainer mEffectsSplitContainer;
	ProjectFileBrowser mFileBrowser;
	ToolStripSeparator mFileSeparator3;
	ToolStripMenuItem mCloseMenu;
	ToolStripMenuItem mRecentMenu;
	ToolStripMenuItem mRecentPlaceholderMenu;
	ToolStripContainer mFullScreenToolStripContainer;
	ToolStrip mEditorToolStrip;
	ToolStripButton mEffectsViewButton;
	ToolStripButton mColorCueButton;
	ToolStripLabel mEditorLabel;
	ColorPickerForm mColorPicker;
	ToolStripMenuItem mToolsMenu;
	ToolStripMenuItem mTestIldaMenu;
	ToolStripSeparator mOptionsSeparator1;
	ToolStripMenuItem mDeviceMappingMenu;
	ToolStripSeparator mOptionsSeparator2;
	ToolStripMenuItem mShowMenu;
	ToolStripMenuItem mMappingsMenu;
	ToolStripMenuItem ttlToolStripMenuItem;
	TtlValueSelector mTtlSelector;
	DmxConfigPanel mDmxPanel;
	ToolStripSeparator mOptionsSeparator3;
	ToolStripMenuItem mLanguageMenu;
	ToolStripMenuItem mEnglishMenu;
	ToolStripMenuItem mFrenchMenu;
	AutoSizeListView mEffectsList;
	ToolStripMenuItem mGermanMenu;
	ToolStripButton mPauseButton;
	ToolStripMenuItem mScreenBlackOutMenu;
	ToolStripButton mFullScreenButton;
	ToolStripMenuItem mInputScreenMenu;
	Label mTimeLabel;
	TrackBar mShowTimeTrackbar;
	ToolStripButton mAddStrobeButton;
	Panel mPreviewPanel;
	ComboBox mProjectorCombo;
	Panel mTimePanel;
	System.Windows.Forms.Timer mPositionTimer;
	TextStyleForm mTextEditor;
	ToolStripMenuItem mRussianMenu;
	ToolStripMenuItem mEditMenu;
	ToolStripMenuItem mUndoMenu;
	ToolStripMenuItem mMergeIldaMenu;
	ToolStripMenuItem mDmxBuilderMenu;

	/// <summary>
	/// Runs once before the first MainForm is constructed, so Bootstrapper initialization comes
	/// before the configuration load in the instance constructor.
	/// </summary>
	static MainForm()
	{
		Bootstrapper.Initialize();
	}

	/// <summary>
	/// Configuration is loaded first because the culture, menu checks, layout sizes and browser
	/// path all come from it. The UI culture must be set before InitializeComponent, because
	/// resources.ApplyResources reads culture-specific texts while it builds the controls. A file
	/// named on the command line is opened near the end, after mVideoWindow exists, because loading
	/// a project or show asks its player for the audio duration.
	/// </summary>
	public MainForm(string fileName)
	{
		Logger.Debug("ShowEditor(string [] args)", null);

		// Captured here and used later by UpdatePlaybackTime and PlayerFinished to run code on
		// this thread.
		mMainThread = SynchronizationContext.Current;

		SpaghettiConfiguration.Instance = SpaghettiConfiguration.Load(
			Path.Combine(AppDataPaths.DataFolder, "config.xml"));

		Logger.Debug("SetCulture", null);
		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		// A language value other than these four leaves the thread's current UI culture unchanged.
		if(configuration.Language == Languages.English)
		{
			// An empty culture name selects the invariant culture, so the neutral resources are
			// used.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("");
		}
		else if(configuration.Language == Languages.French)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("fr-FR");
		}
		else if(configuration.Language == Languages.German)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de-DE");
		}
		else if(configuration.Language == Languages.Russian)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru-RU");
		}

		Logger.Debug("InitializeComponent", null);
		InitializeComponent();
		mPreview.InitializeDevice();
		ShowToolStrips();

		Logger.Debug("SaveAsMenu", null);

		mInfoMenu.Visible = false;
		mOutputButton.Enabled = false;
		mOutputMenu.Enabled = false;
		mToolsMenu.Enabled = false;

		if(configuration.Language == Languages.English)
		{
			mEnglishMenu.Checked = true;
		}
		else if(configuration.Language == Languages.French)
		{
			mFrenchMenu.Checked = true;
		}
		else if(configuration.Language == Languages.German)
		{
			mGermanMenu.Checked = true;
		}
		else if(configuration.Language == Languages.Russian)
		{
			mRussianMenu.Checked = true;
		}

		if(SpaghettiConfiguration.Instance.ScreenBlackOut==true)
			mScreenBlackOutMenu.Checked=true;

		// Both panes of the main split keep at least 150 pixels. MainSplitContainerSizeChanged
		// relies on Panel2MinSize when it pulls the splitter back.
		mMainSplitContainer.Panel1MinSize=150;
		mMainSplitContainer.Panel2MinSize=150;

		Logger.Debug("RepeatShowsMenu", null);
		mRepeatShowsMenu.Checked=configuration.RepeatShows;
		// The projector and TTL settings menus can be used only when at least one such device is
		// configured. OnStateChange recomputes this on each change of mode.
		mProjectorSettingsMenu.Enabled=(configuration.ProjectorConfigs.Length>0);
		ttlToolStripMenuItem.Enabled = (configuration.TtlDeviceConfigs.Length > 0);

		CreateEffectEditors();
		mPreview.InitializeDevice();

		Logger.Debug("Configuring neital", null);
		// 200 is remembered in mMinPanel1Size as the lowest top-pane minimum. The bottom pane must
		// fit the editor tool strip container plus 90 pixels.
		mMinPanel1Size = mEffectsSplitContainer.Panel1MinSize = 200;
		mEffectsSplitContainer.Panel2MinSize = mFullScreenToolStripContainer.Height+90;

		// Docks everything in mViewPanel, the editors from InitializeComponent and those just
		// added by CreateEffectEditors, so whichever editor is visible fills the panel.
		foreach(System.Windows.Forms.Control control in mViewPanel.Controls)
		{
			control.Dock = System.Windows.Forms.DockStyle.Fill;
		}

		Logger.Debug("Preparing input screen menu items", null);
		foreach(System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
		{
			// The menu text is the screen's device name after the last backslash, cut at the first
			// NUL character. For instance, a name whose last segment is DISPLAY2 yields DISPLAY2,
			// and that text is compared with VideoDisplay.
			int iPos = screen.DeviceName.LastIndexOf('\\');
			string sDeviceName = screen.DeviceName.Substring(iPos + 1);
			iPos = sDeviceName.IndexOf('\0');
			if(iPos != -1)
			{
				sDeviceName = sDeviceName.Substring(0, iPos);
			}
			System.Windows.Forms.ToolStripMenuItem menuItem = new System.Windows.Forms.ToolStripMenuItem(sDeviceName, null, mInputScreenMenuItem_Click);
			// Checks in advance the screen already saved as the video display.
			if(sDeviceName == configuration.VideoDisplay)
			{
				menuItem.Checked = true;
			}
			mInputScreenMenu.DropDownItems.Add(menuItem);
		}

		Logger.Debug("Instantiating DV", null);
		mVideoWindow = new VideoWindow();

		Logger.Debug("Acquiring Microphone Status", null);
		mShowControlTablet.ShowMicPanel = SpaghettiConfiguration.Instance.ShowAudioPanel;

		Logger.Debug("Finished configuring neital", null);

		// If the configured folder no longer exists, the personal folder replaces it and is saved
		// back, so the next start does not repeat the fallback.
		mILDAPath = configuration.ILDAPath;
		if(!Directory.Exists(mILDAPath))
		{
			mILDAPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			configuration.ILDAPath = mILDAPath;
			configuration.Save();
		}
		mFileBrowser.SelectedPath = configuration.ILDAPath;

		Startup.Initialize();

		// A failure to open the command-line file is shown in a message box but does not stop the
		// form from being built.
		if (fileName != null)
		{
			Logger.Debug("Loading File From Command Line", null);
			try
			{
				OpenFile(fileName);
			}
			catch (Exception e)
			{
				MessageBox.Show(
					string.Format(Spaghetti.Properties.Resources.Text111 + StringTable.Get(24512), fileName, e.Message),
					Application.ProductName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
		}

		mProjectorCombo.Dock = DockStyle.Fill;

		// Fills the projector combo for the current mode, which at this point lists every
		// configured projector unless the opened file changed the mode.
		RefreshProjectorList();

		Logger.Debug("Leaving ShowEditor.ctor", null);
	}

	/// <summary>
	/// Makes the input screen items act like radio items that can also all be off. A click toggles
	/// the item, unchecks every other item and stores either the item's text or null as
	/// VideoDisplay. With null, SetFullScreen covers every screen.
	/// </summary>
	void mInputScreenMenuItem_Click(object sender, EventArgs e)
	{
		ToolStripMenuItem item = sender as ToolStripMenuItem;
		item.Checked = !item.Checked;
		foreach (ToolStripMenuItem other in mInputScreenMenu.DropDownItems)
		{
			if (other != item && other.Checked)
			{
				other.Checked = false;
			}
		}
		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		if (item.Checked)
		{
			configuration.VideoDisplay = item.Text;
		}
		else
		{
			configuration.VideoDisplay = null;
		}
		configuration.Save();
	}

	/// <summary>
	/// Each panel is created once and reused for every effect of its type. The loop casts each
	/// entry to BaseForm to hook Changed, so every entry must derive from BaseForm; EditorChanged
	/// then marks the project dirty.
	/// </summary>
	void CreateEffectEditors()
	{
		mEffectEditors.Add(new ColorChangeEditor());
		mEffectEditors.Add(new FadeEffectPanel());
		mEffectEditors.Add(new RotateEffectEditor());
		mEffectEditors.Add(new RotateToAngleEditor());
		mEffectEditors.Add(new ScaleTranslateEditor());
		mEffectEditors.Add(new WavesEditorForm());
		mEffectEditors.Add(new DrawEffectPanel());
		mEffectEditors.Add(new StrobeEditor());
		mEffectEditors.Add(new PlaceholderControl());
		foreach (BaseForm editor in mEffectEditors)
		{
			editor.Dock = DockStyle.Fill;
			editor.Visible = false;
			editor.Changed += EditorChanged;
			mViewPanel.Controls.Add(editor);
		}
	}

	#region File menu
	/// <summary>
	/// Projector output is stopped while the dialog is open. It is restarted here only if nothing
	/// was opened; after a successful open, output stays as the load sequence left it.
	/// </summary>
	void OpenMenuClick(object sender, EventArgs e)
	{
		EnablePreviewOutput(false);
		bool opened = false;
		if (!IsTransient())
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = string.Concat(new string[]
				{
					Spaghetti.Properties.Resources.Text092,
					StringTable.Get(24352),
					Spaghetti.Properties.Resources.Text068,
					StringTable.Get(24434),
					Spaghetti.Properties.Resources.Text085,
					StringTable.Get(24416),
					Spaghetti.Properties.Resources.Text086,
					StringTable.Get(20630)
				});
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					try
					{
						OpenFile(dialog.FileName);
						opened = true;
					}
					catch (Exception x)
					{
						MessageBox.Show(
							string.Format(Spaghetti.Properties.Resources.Text111 + StringTable.Get(24512), dialog.FileName, x.Message),
							Application.ProductName,
							MessageBoxButtons.OK,
							MessageBoxIcon.Warning);
					}
				}
			}
		}
		if (!opened)
		{
			EnablePreviewOutput(true);
		}
	}

	/// <summary>
	/// Starts or stops the projector pump. Without a pump, an enable call creates one only if the
	/// name is non-null, the output button is checked and the mode is None or ProjectEditing; a
	/// disable call does nothing. With a pump, an enable call while output is still checked keeps
	/// it, and any other call stops and drops it. So a call with false followed by one with true,
	/// as done around dialogs, restarts the pump on the current mProjectorName.
	/// </summary>
	void EnablePreviewOutput(bool enable)
	{
		if (mProjectorPump == null)
		{
			if (enable && mProjectorName != null && mOutputButton.Checked &&
				(mState == PlaybackMode.None || mState == PlaybackMode.ProjectEditing))
			{
				mOutputState = OutputStateKind.FilePreview;
				mProjectorPump = new ProjectorPump(mProjectorName);
			}
			return;
		}

		if (enable && mOutputButton.Checked)
			return;

		mProjectorPump.Stop();
		mProjectorPump = null;
	}

	/// <summary>
	/// Keeps at most six full paths, newest first, and moves an existing entry to the front instead
	/// of adding it twice. For example, with six entries, opening a new seventh file inserts it at
	/// index 0 and removes the entry pushed to index 6. Matching uses exact string equality after
	/// GetFullPath, so paths that differ only in letter case count as different.
	/// </summary>
	void AddToRecentFiles(string path)
	{
		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		List<string> files = new List<string>(configuration.RecentFiles);
		string fullPath = Path.GetFullPath(path);
		if (files.Contains(fullPath))
		{
			files.Remove(fullPath);
		}
		files.Insert(0, fullPath);
		if (files.Count > 6)
		{
			files.RemoveAt(6);
		}
		configuration.RecentFiles = files.ToArray();
		configuration.Save();
	}

	/// <summary>
	/// Clears the preview, loads the file and dispatches on its runtime type. A project or show
	/// that is declined or fails its checks returns early, so Close stays as it was and the path is
	/// not added to the recent list. Exceptions from SpaghettiFile.Load reach the callers, which
	/// each show a warning.
	/// </summary>
	void OpenFile(string path)
	{
		mPreview.Route = null;
		mPreview.SetPoints(null);
		SpaghettiFile file = SpaghettiFile.Load(path);
		if (file is Project)
		{
			if (!LoadProject(file as Project))
				return;
		}
		else if (file is Spaghetti.Projects.Show)
		{
			if (!LoadShow(file as Spaghetti.Projects.Show))
				return;
		}
		else if (file is PlayList)
		{
			LoadPlayList(file as PlayList);
		}
		mCloseMenu.Enabled = true;
		AddToRecentFiles(path);
	}

	/// <summary>
	/// A project with no ID, or with a version that sorts before the reference string, needs the
	/// user's confirmation and then gets a fresh GUID. The duration comes from the media player. If
	/// the audio yields no media or a zero duration, the user may go on without audio, which clears
	/// AudioFile and uses the 600-second default that also applies to a project without audio.
	/// </summary>
	bool LoadProject(Project project)
	{
		mEffectsContainer.Visible = false;
		// The versions are compared as strings, so the order is lexical and not numeric: "10"
		// sorts before "9".
		if (project.ID == null ||
			(project.SpaghettiVersion != null && project.SpaghettiVersion.CompareTo(StringTable.Get(20613)) < 0))
		{
			if (MessageBox.Show(Spaghetti.Properties.Resources.Text023, Application.ProductName,
				MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
			{
				return false;
			}
			project.ID = Guid.NewGuid().ToString();
		}

		double duration;
		if (project.AudioFile != null)
		{
			IWMPMedia media = mVideoWindow.Player.newMedia(Path.Combine(project.Directory, project.AudioFile));
			if (media == null || media.duration == 0)
			{
				if (MessageBox.Show(string.Format(Spaghetti.Properties.Resources.Text060, project.AudioFile, StringTable.Get(18016)),
					Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return false;
				}
				duration = 600;
				project.AudioFile = null;
			}
			else
			{
				duration = media.duration;
				mVideoWindow.Player.currentMedia = media;
			}
		}
		else
		{
			duration = 600;
		}

		mColorCueButton.Enabled = project.AudioFile != null;
		// The state change comes before the browser is rooted, because entering ProjectEditing
		// from another editing mode replaces mFileBrowser.
		OnStateChange(PlaybackMode.ProjectEditing);
		mProject = project;
		this.Text = project.Name + StringTable.Get(20621) + Spaghetti.Properties.Resources.Text096;
		// Duration is stored in milliseconds, so the 600-second default becomes 600000 and a
		// 245.5-second track becomes 245500.
		project.Duration = (int)(duration * 1000.0);
		TimeSpan tsDuration = TimeSpan.FromSeconds(duration);

		// The status shows the TimeSpan's hour, minute and second parts; 600 seconds gives 0, 10
		// and 0.
		mCurrentState.Text = string.Format(StringTable.Get(20657),
			Spaghetti.Properties.Resources.Text069,
			tsDuration.Hours,
			tsDuration.Minutes,
			tsDuration.Seconds);

		mShowControlTablet.CurrentTime = 0;
		mShowControlTablet.Project = project;
		mEffectsList.Items.Clear();
		mEffectsSplitContainer.SplitterDistance = 1;
		mFileBrowser.SelectedPath = mILDAPath;
		// Project.FileWriter then points the browser at the project directory, where the project keeps its ILDA files.
		mFileBrowser.RootPath = Path.Combine(project.Directory, StringTable.Get(23682));
		project.FileWriter = mFileBrowser;
		Spaghetti.ShowMap.CheckMappings(project.ID, project.ProjectorNames, project.TtlDeviceConfigurations, project.DmxDeviceConfigurations);
		return true;
	}

	/// <summary>
	/// Needs mPlaylistEditor, which OnStateChange creates when it enters PlaylistEditing from a
	/// mode that is not a playlist mode, so the state change has to come first.
	/// </summary>
	void LoadPlayList(PlayList playList)
	{
		OnStateChange(PlaybackMode.PlaylistEditing);
		mPlaylistEditor.CurrentPlayList = playList;
		mPlaylistEditor.FolderPath = mILDAPath;
		this.Text = Path.GetFileNameWithoutExtension(playList.FileName) + StringTable.Get(20621) + Spaghetti.Properties.Resources.Text094;
	}

	/// <summary>
	/// Unlike a project, a show with no version or an older one is refused outright, and so is a
	/// show whose frame file is missing. Without audio, the stored Duration in milliseconds is
	/// used, so 90000 becomes 90 seconds. Audio that cannot be read falls back to 600 seconds if
	/// the user accepts.
	/// </summary>
	bool LoadShow(Spaghetti.Projects.Show show)
	{
		if (show.SpaghettiVersion == null || show.SpaghettiVersion.CompareTo(StringTable.Get(20613)) < 0)
		{
			MessageBox.Show(Spaghetti.Properties.Resources.Text084, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			return false;
		}
		if (string.IsNullOrEmpty(show.ID))
		{
			show.ID = Guid.NewGuid().ToString();
		}
		if (show.FrameFile == null || !File.Exists(Path.Combine(show.Directory, show.FrameFile)))
		{
			MessageBox.Show(StringTable.Get(20534), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			return false;
		}

		double duration;
		if (show.AudioFile != null)
		{
			IWMPMedia media = mVideoWindow.Player.newMedia(Path.Combine(show.Directory, show.AudioFile));
			if (media == null || media.duration == 0)
			{
				if (MessageBox.Show(string.Format(Spaghetti.Properties.Resources.Text060, show.AudioFile, StringTable.Get(18016)),
					Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return false;
				}
				duration = 600;
				show.AudioFile = null;
			}
			else
			{
				duration = media.duration;
				mVideoWindow.Player.currentMedia = media;
			}
		}
		else
		{
			duration = show.Duration / 1000f;
		}

		// The track bar counts whole seconds. The cast truncates, so a 90.9-second show gets a
		// maximum of 90.
		mShowTimeTrackbar.Maximum = (int)duration;
		mShowTimeTrackbar.Value = 0;
		OnStateChange(PlaybackMode.ShowEditing);
		mShow = show;
		// The preview starts on the first projector, so the show must list at least one.
		mShowProjectorName = show.ProjectorNames[0];
		mEffectsList.Items.Clear();
		this.Text = show.Name + StringTable.Get(20621) + Spaghetti.Properties.Resources.Text097;
		Spaghetti.ShowMap.CheckMappings(show.ID, show.ProjectorNames, show.TtlDeviceConfigurations, show.DmxDeviceConfigurations);
		return true;
	}

	void SaveMenuClick(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// MappingsDialog with a null argument produces the new project, and cancelling leaves the
	/// current mode untouched. OnStateChange runs first because it may replace mFileBrowser, so the
	/// browser rooted in the project folder afterwards is the one on screen. Without audio the
	/// project gets the 600-second default.
	/// </summary>
	void NewProjectMenu(object sender, System.EventArgs e)
	{
		if(IsTransient())
			return;

		using (MappingsDialog dialog = new MappingsDialog(null))
		{
			if (dialog.ShowDialog(this) != DialogResult.OK)
				return;

			OnStateChange(PlaybackMode.ProjectEditing);
			mProject = dialog.Project;
			mFileBrowser.RootPath = Path.Combine(mProject.Directory, StringTable.Get(23682));
			mProject.FileWriter = mFileBrowser;

			double duration;
			if (mProject.AudioFile != null)
			{
				IWMPMedia media = mVideoWindow.Player.newMedia(Path.Combine(mProject.Directory, mProject.AudioFile));
				duration = media.duration;
			}
			else
			{
				duration = 600;
			}
			mColorCueButton.Enabled = mProject.AudioFile != null;
			mProject.Duration = (int)(duration * 1000.0);
			mShowControlTablet.Project = mProject;
			TimeSpan tsDuration = TimeSpan.FromSeconds(duration);

			mCurrentState.Text = string.Format(StringTable.Get(20657),
				Spaghetti.Properties.Resources.Text069,
				tsDuration.Hours,
				tsDuration.Minutes,
				tsDuration.Seconds);

			this.Text = mProject.Name + StringTable.Get(20491);
			Spaghetti.ShowMap.CheckMappings(mProject.ID, mProject.ProjectorNames, mProject.TtlDeviceConfigurations, mProject.DmxDeviceConfigurations);
		}
	}

	/// <summary>
	/// Starts an empty playlist. The state change comes first because it creates the playlist
	/// editor that receives the list.
	/// </summary>
	void NewPlaylistMenu(object sender, EventArgs e)
	{
		if(IsTransient())
			return;

		OnStateChange(PlaybackMode.PlaylistEditing);
		mPlaylistEditor.CurrentPlayList = new PlayList();
		Text = Spaghetti.Properties.Resources.Text115 + StringTable.Get(20621) + Spaghetti.Properties.Resources.Text094;
	}

	void SavePlaylistMenuClick(object sender, EventArgs e)
	{
	}

	void MSaveAsMenuClick(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Returning to None disposes the right-hand panel, builds a fresh file browser with no root
	/// and clears mProject.
	/// </summary>
	void CloseMenuClick(object sender, EventArgs e)
	{
		OnStateChange(PlaybackMode.None);
	}

	void ExitMenuClick(object sender, EventArgs e)
	{
		Close();
	}
	#endregion

	#region File browser
	/// <summary>
	/// The sender is the selected FileNode, or null when nothing is selected. In the null case the
	/// projector pump is handed a null frame in place of the last file's route.
	/// </summary>
	void FileBrowserRefreshRequested(object sender, EventArgs e)
	{
		mOutputState = OutputStateKind.FilePreview;
		if (sender != null)
		{
			FileNode node = (FileNode)sender;
			mPreview.Route = node.Content.Strips;
			mPreview.Playing = true;
		}
		else
		{
			mPreview.Route = null;
			if (mProjectorPump != null)
			{
				mProjectorPump.SetFrame(null);
			}
		}
	}

	/// <summary>
	/// Keeps loading frames in batches of 100 until it is asked to stop or the reader reports
	/// AtEnd. Read errors just end the loop. The reader is always closed on this thread.
	/// </summary>
	void LoaderThreadProc()
	{
		try
		{
			// WaitOne with a zero timeout only polls the stop event, so the stop check is made
			// between batches without blocking.
			while (!mStopLoader.WaitOne(0, false) && !mImageReader.AtEnd)
			{
				mPreview.AppendRoutes(mImageReader.ReadStrips(100));
			}
		}
		catch
		{
		}
		mImageReader.Close();
	}

	/// <summary>
	/// A file that animations still use gets its own confirmation. If confirmed, every element on
	/// an animation layer whose ILDA source has this file name is removed before the file leaves
	/// the project and the browser. Matching is by file name only, without the folder. Every
	/// element of an animation layer is assumed to be an Animation.
	/// </summary>
	void FileBrowserRemoveRequested(object sender, FilePathEventArgs e)
	{
		string fileName = Path.GetFileName(e.FilePath);
		if (mProject.GetRefCount(fileName) > 0)
		{
			if (MessageBox.Show(Spaghetti.Properties.Resources.Text046, Spaghetti.Properties.Resources.Text012,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}
			foreach (Layer layer in mProject.Layers)
			{
				if (layer.LayerType == LayerTypes.Animation)
				{
					foreach (TimedElement element in layer.Elements)
					{
						IldaSource source = (element as Animation).FrameSource as IldaSource;
						if (source != null && source.IldaFileName == fileName)
						{
							layer.RemoveElement(element.StartTime, false);
						}
					}
				}
			}
			mShowControlTablet.Refresh();
			mProject.RemoveIldaFile(fileName);
			mFileBrowser.RemoveItem(fileName);
			mProject.IsDirty = true;
		}
		else if (MessageBox.Show(Spaghetti.Properties.Resources.Text014, Spaghetti.Properties.Resources.Text012,
			MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
		{
			mProject.RemoveIldaFile(fileName);
			mFileBrowser.RemoveItem(fileName);
			mProject.IsDirty = true;
		}
	}

	/// <summary>
	/// Any running loader is stopped first: the event is set, the thread joined, then the event
	/// reset, so the old thread has closed its reader before mImageReader is replaced. The first
	/// 100 frames are read here so the preview starts at once. Exactly 100 means more may follow,
	/// so a loader thread continues; any other count means the reader is closed now. For example, a
	/// first read that returns 40 frames is closed here.
	/// </summary>
	void FileBrowserFileOpened(object sender, FilePathEventArgs e)
	{
		mOutputState = OutputStateKind.FilePreview;
		if (mLoaderThread != null)
		{
			mStopLoader.Set();
			mLoaderThread.Join();
			mStopLoader.Reset();
		}

		if (e.FilePath == null)
		{
			mPreview.Route = null;
			if (mProjectorPump != null)
			{
				mProjectorPump.SetFrame(null);
			}
			return;
		}

		mImageReader = new ImageReader();
		mImageReader.Open(e.FilePath, false);
		mPreview.Route = mImageReader.ReadStrips(100);
		mPreview.Playing = true;
		if (mPreview.Route.Length != 100)
		{
			mImageReader.Close();
			return;
		}

		mLoaderThread = new Thread(new ThreadStart(LoaderThreadProc));
		mLoaderThread.Name = StringTable.Get(20503);
		// As a background thread it does not keep the process alive if the form closes during a
		// load.
		mLoaderThread.IsBackground = true;
		mLoaderThread.Start();
	}

	/// <summary>
	/// Remembers the folder picked in the browser for the next start and for later mode changes.
	/// </summary>
	void FileBrowserFolderPicked(object sender, PathEventArgs e)
	{
		SpaghettiConfiguration.Instance.ILDAPath = e.Path;
		SpaghettiConfiguration.Instance.Save();
	}

	/// <summary>
	/// A failure to add the copied file is shown in a message box and is not passed back to the
	/// browser.
	/// </summary>
	void FileBrowserFileCopied(object sender, FilePathEventArgs e)
	{
		try
		{
			mProject.AddIldaFile(e.FilePath);
			mProject.IsDirty = true;
		}
		catch (Exception x)
		{
			MessageBox.Show(Spaghetti.Properties.Resources.Text109 + StringTable.Get(18016) + x.Message);
		}
	}

	/// <summary>
	/// The controls are copied to a list and the collection is cleared before any of them is
	/// disposed, so nothing is disposed while the collection is being enumerated. Both panel
	/// references are cleared because whichever one was in the panel is now disposed; callers
	/// recreate what the new mode needs.
	/// </summary>
	void DisposeControls(Control.ControlCollection controls)
	{
		List<Control> list = new List<Control>();
		foreach (Control control in controls)
		{
			list.Add(control);
		}
		controls.Clear();
		foreach (Control control in list)
		{
			control.Dispose();
		}
		list.Clear();
		mFileBrowser = null;
		mPlaylistEditor = null;
	}
	#endregion

	/// <summary>
	/// A request equal to the current mode is ignored. Concrete modes set menus, toolbars and
	/// panels and store mState. Play, Pause and Stop call OnStateChange again with the matching
	/// concrete mode for the current kind of file, and throw when none applies, for example Pause
	/// while editing. The recursive call runs its own SuspendLayout and ResumeLayout inside this
	/// pair.
	/// </summary>
	void OnStateChange(PlaybackMode state)
	{
		if (mState == state)
			return;

		SuspendLayout();
		// This preamble also runs for the Play, Pause and Stop requests before they recurse, and
		// the recursive call settles the final visibility. Since ShowPaused is not ShowPlaying,
		// pausing a show hides the time panel.
		bool showPlaying = state == PlaybackMode.ShowPlaying;
		mTimePanel.Visible = showPlaying;
		mProjectorCombo.Dock = showPlaying ? DockStyle.Left : DockStyle.Fill;
		if (showPlaying)
		{
			// mShow must already be loaded here; the duration is in milliseconds, so 90000 gives 0
			// hours, 1 minute and 30 seconds.
			TimeSpan duration = TimeSpan.FromMilliseconds(mShow.Duration);
			mTimeLabel.Text = string.Format(StringTable.Get(20655), duration.Hours, duration.Minutes, duration.Seconds);
		}
		mSavePlaylistMenu.Visible = state == PlaybackMode.PlaylistEditing;
		mSavePlaylistMenu.Enabled = false;
		mCurrentState.Text = string.Empty;

		switch (state)
		{
			// Back to no file: the right panel gets a fresh browser with no root, wired to the
			// same five handlers as the one from InitializeComponent, and preview output may
			// resume because None allows it.
			case PlaybackMode.None:
				DisposeControls(mMainSplitContainer.Panel2.Controls);
				mCloseMenu.Enabled = false;
				mEffectsSplitContainer.Panel2Collapsed = true;
				mFileBrowser = new ProjectFileBrowser();
				mFileBrowser.Dock = DockStyle.Fill;
				mFileBrowser.Name = StringTable.Get(20674);
				mFileBrowser.TabIndex = 0;
				mFileBrowser.FileCopied += FileBrowserFileCopied;
				mFileBrowser.RefreshRequested += FileBrowserRefreshRequested;
				mFileBrowser.FolderPicked += FileBrowserFolderPicked;
				mFileBrowser.FileOpened += FileBrowserFileOpened;
				mFileBrowser.FileRemoveRequested += FileBrowserRemoveRequested;
				mFileBrowser.SelectedPath = SpaghettiConfiguration.Instance.ILDAPath;
				mFileBrowser.RootPath = null;
				mMainSplitContainer.Panel2.Controls.Add(mFileBrowser);
				mNewMenu.Enabled = true;
				mOpenMenu.Enabled = true;
				mOpenButton.Enabled = true;
				mSaveAsMenu.Visible = false;
				mSaveAsMenu.Enabled = false;
				mSaveButton.Enabled = false;
				mSaveMenu.Enabled = false;
				mShowControlTablet.Enabled = false;
				mFileBrowser.Enabled = true;
				mStopMenu.Enabled = false;
				mStopButton.Enabled = false;
				mPlayButton.Enabled = false;
				mPlayMenu.Enabled = false;
				mRepeatShowsMenu.Enabled = true;
				mProjectorSettingsMenu.Enabled = SpaghettiConfiguration.Instance.ProjectorConfigs.Length > 0;
				ttlToolStripMenuItem.Enabled = SpaghettiConfiguration.Instance.TtlDeviceConfigs.Length > 0;
				mProjectSettingsMenu.Enabled = false;
				mMainSplitContainer.Panel2Collapsed = false;
				mEffectsContainer.Enabled = false;
				mEffectsContainer.Visible = false;
				mPreview.ToolbarVisible = true;
				mShowMenu.Visible = false;
				mRecentMenu.Enabled = true;
				mPreviewPanel.Visible = true;
				mProject = null;
				mState = state;
				mEditMenu.Visible = false;
				RefreshProjectorList();
				EnablePreviewOutput(true);
				break;

			// Coming back from playing or paused, the existing browser is kept along with its
			// selection. From any other mode the panel is rebuilt and a new browser is wired up.
			case PlaybackMode.ProjectEditing:
				if (mState != PlaybackMode.ProjectPlaying && mState != PlaybackMode.ProjectPaused)
				{
					DisposeControls(mMainSplitContainer.Panel2.Controls);
					mFileBrowser = new ProjectFileBrowser();
					mFileBrowser.Dock = DockStyle.Fill;
					mFileBrowser.Name = StringTable.Get(20674);
					mFileBrowser.TabIndex = 0;
					mFileBrowser.SelectedPath = SpaghettiConfiguration.Instance.ILDAPath;
					mFileBrowser.FileCopied += FileBrowserFileCopied;
					mFileBrowser.RefreshRequested += FileBrowserRefreshRequested;
					mFileBrowser.FolderPicked += FileBrowserFolderPicked;
					mFileBrowser.FileOpened += FileBrowserFileOpened;
					mFileBrowser.FileRemoveRequested += FileBrowserRemoveRequested;
					mMainSplitContainer.Panel2.Controls.Add(mFileBrowser);
				}
				mCloseMenu.Enabled = true;
				mFullScreenToolStripContainer.Enabled = true;
				mOpenMenu.Enabled = true;
				mOpenButton.Enabled = true;
				mSaveMenu.Visible = true;
				mSaveAsMenu.Visible = true;
				mSaveButton.Visible = true;
				mSaveAsMenu.Enabled = false;
				mSaveButton.Enabled = false;
				mSaveMenu.Enabled = false;
				mShowControlTablet.Enabled = true;
				mFileBrowser.Enabled = true;
				mStopMenu.Enabled = false;
				mStopButton.Enabled = false;
				mPlayButton.Enabled = true;
				mPlayMenu.Enabled = true;
				mRepeatShowsMenu.Enabled = true;
				mProjectorSettingsMenu.Enabled = SpaghettiConfiguration.Instance.ProjectorConfigs.Length > 0;
				ttlToolStripMenuItem.Enabled = SpaghettiConfiguration.Instance.TtlDeviceConfigs.Length > 0;
				mProjectSettingsMenu.Enabled = true;
				mNewMenu.Enabled = true;
				mEffectsContainer.Enabled = true;
				mPreview.ToolbarVisible = true;
				mShowMenu.Visible = true;
				mMappingsMenu.Enabled = true;
				mEffectsSplitContainer.Panel2Collapsed = false;
				mMainSplitContainer.Panel2Collapsed = false;
				mRecentMenu.Enabled = true;
				mPreviewPanel.Visible = true;
				mEditMenu.Visible = true;
				mEditMenu.Enabled = true;
				mState = state;
				RefreshProjectorList();
				EnablePreviewOutput(true);
				break;

			// Show editing has no side panel and no preview toolbar. The panel contents are
			// disposed, which nulls mFileBrowser and mPlaylistEditor, the project is dropped and
			// projector preview output stops.
			case PlaybackMode.ShowEditing:
				mOpenMenu.Enabled = true;
				mOpenButton.Enabled = true;
				mSaveAsMenu.Enabled = false;
				mSaveButton.Enabled = false;
				mSaveMenu.Enabled = false;
				mCloseMenu.Enabled = true;
				mEditMenu.Visible = false;
				mEffectsSplitContainer.Panel2Collapsed = true;
				mPlayButton.Enabled = true;
				mPlayMenu.Enabled = true;
				mStopButton.Enabled = false;
				mStopMenu.Enabled = false;
				mRepeatShowsMenu.Enabled = true;
				mProjectorSettingsMenu.Enabled = SpaghettiConfiguration.Instance.ProjectorConfigs.Length > 0;
				ttlToolStripMenuItem.Enabled = SpaghettiConfiguration.Instance.TtlDeviceConfigs.Length > 0;
				mProjectSettingsMenu.Enabled = false;
				mNewMenu.Enabled = true;
				mMainSplitContainer.Panel2Collapsed = true;
				DisposeControls(mMainSplitContainer.Panel2.Controls);
				mPreview.ToolbarVisible = false;
				mShowMenu.Visible = true;
				mMappingsMenu.Enabled = true;
				mRecentMenu.Enabled = true;
				mPreviewPanel.Visible = false;
				mProject = null;
				mState = state;
				EnablePreviewOutput(false);
				break;

			// As with projects, the playlist editor and its list survive a return from playing or
			// paused, and are rebuilt from any other mode.
			case PlaybackMode.PlaylistEditing:
				if (mState != PlaybackMode.PlaylistPlaying && mState != PlaybackMode.PlaylistPaused)
				{
					DisposeControls(mMainSplitContainer.Panel2.Controls);
					mPlaylistEditor = new PlaylistEditor();
					mPlaylistEditor.Dock = DockStyle.Fill;
					mPlaylistEditor.Name = StringTable.Get(20723);
					mMainSplitContainer.Panel2.Controls.Add(mPlaylistEditor);
				}
				mPlaylistEditor.Enabled = true;
				mOpenMenu.Enabled = true;
				mOpenButton.Enabled = true;
				mSaveAsMenu.Visible = false;
				mSaveButton.Visible = false;
				mSaveMenu.Visible = false;
				mCloseMenu.Enabled = true;
				mEffectsSplitContainer.Panel2Collapsed = true;
				mPlayButton.Enabled = true;
				mPlayMenu.Enabled = true;
				mStopButton.Enabled = false;
				mStopMenu.Enabled = false;
				mRepeatShowsMenu.Enabled = true;
				mProjectorSettingsMenu.Enabled = SpaghettiConfiguration.Instance.ProjectorConfigs.Length > 0;
				ttlToolStripMenuItem.Enabled = SpaghettiConfiguration.Instance.TtlDeviceConfigs.Length > 0;
				mProjectSettingsMenu.Enabled = false;
				mNewMenu.Enabled = true;
				mMainSplitContainer.Panel2Collapsed = false;
				mPreview.ToolbarVisible = false;
				mShowMenu.Visible = false;
				mRecentMenu.Enabled = true;
				mPreviewPanel.Visible = false;
				mEditMenu.Visible = false;
				mProject = null;
				mState = state;
				EnablePreviewOutput(false);
				break;

			// Locks the editing and file commands, shows the video window and, when screen
			// blackout is configured, covers the other screens. The preview panel stays visible
			// only for shows and playlists. Projector preview output is stopped.
			case PlaybackMode.ProjectPlaying:
			case PlaybackMode.ShowPlaying:
			case PlaybackMode.PlaylistPlaying:
				mEditMenu.Enabled = false;
				mFullScreenButton.Visible = true;
				mCloseMenu.Enabled = false;
				mOpenMenu.Enabled = false;
				mRecentMenu.Enabled = false;
				mOpenButton.Enabled = false;
				mSaveAsMenu.Enabled = false;
				mSaveButton.Enabled = false;
				mSaveMenu.Enabled = false;
				// An earlier change to ShowEditing or PlaylistEditing may have disposed and nulled
				// these, hence the checks.
				if (mFileBrowser != null)
				{
					mFileBrowser.Enabled = false;
				}
				if (mPlaylistEditor != null)
				{
					mPlaylistEditor.Enabled = false;
				}
				mShowControlTablet.Enabled = false;
				mPlayButton.Enabled = false;
				mPlayMenu.Enabled = false;
				mPauseButton.Enabled = true;
				mStopButton.Enabled = true;
				mStopMenu.Enabled = true;
				mRepeatShowsMenu.Enabled = false;
				mMappingsMenu.Enabled = false;
				mProjectSettingsMenu.Enabled = false;
				mNewMenu.Enabled = false;
				mPreview.ToolbarVisible = false;
				mFullScreenToolStripContainer.Enabled = false;
				mPreviewPanel.Visible = state != PlaybackMode.ProjectPlaying;
				mVideoWindow.ShowOnScreen();
				if (SpaghettiConfiguration.Instance.ScreenBlackOut)
				{
					SetFullScreen(true);
				}
				mState = state;
				EnablePreviewOutput(false);
				break;

			// Maps to the paused form of the current playing mode; a pause from any other mode
			// throws.
			case PlaybackMode.Pause:
				if (mState == PlaybackMode.ProjectPlaying)
				{
					OnStateChange(PlaybackMode.ProjectPaused);
					break;
				}
				if (mState == PlaybackMode.ShowPlaying)
				{
					OnStateChange(PlaybackMode.ShowPaused);
					break;
				}
				if (mState == PlaybackMode.PlaylistPlaying)
				{
					OnStateChange(PlaybackMode.PlaylistPaused);
					break;
				}
				throw new Exception(StringTable.Get(20707));

			// Only the buttons change. mState keeps the paused mode, so a later Play or Stop
			// resolves to the right kind.
			case PlaybackMode.ProjectPaused:
			case PlaybackMode.ShowPaused:
			case PlaybackMode.PlaylistPaused:
				mFullScreenButton.Visible = false;
				mPlayButton.Enabled = true;
				mPlayMenu.Enabled = true;
				mPauseButton.Enabled = false;
				mState = state;
				break;

			// Both the editing mode and the paused mode of a kind lead to that kind's playing
			// mode.
			case PlaybackMode.Play:
				if (mState == PlaybackMode.ProjectEditing || mState == PlaybackMode.ProjectPaused)
				{
					OnStateChange(PlaybackMode.ProjectPlaying);
					break;
				}
				if (mState == PlaybackMode.ShowEditing || mState == PlaybackMode.ShowPaused)
				{
					OnStateChange(PlaybackMode.ShowPlaying);
					break;
				}
				if (mState == PlaybackMode.PlaylistEditing || mState == PlaybackMode.PlaylistPaused)
				{
					OnStateChange(PlaybackMode.PlaylistPlaying);
					break;
				}
				throw new Exception(StringTable.Get(20707));

			// Full screen and the video window are torn down before the recursion. Projects and
			// playlists then keep their right-hand panel, because their editing case skips the
			// rebuild when it comes from playing or paused.
			case PlaybackMode.Stop:
				SetFullScreen(false);
				mPauseButton.Enabled = false;
				mVideoWindow.Hide();
				mFullScreenButton.Visible = false;
				if (mState == PlaybackMode.ProjectPlaying || mState == PlaybackMode.ProjectPaused)
				{
					OnStateChange(PlaybackMode.ProjectEditing);
					break;
				}
				if (mState == PlaybackMode.ShowPlaying || mState == PlaybackMode.ShowPaused)
				{
					OnStateChange(PlaybackMode.ShowEditing);
					break;
				}
				if (mState == PlaybackMode.PlaylistPlaying || mState == PlaybackMode.PlaylistPaused)
				{
					OnStateChange(PlaybackMode.PlaylistEditing);
					break;
				}
				throw new Exception(StringTable.Get(20707));
		}
		ResumeLayout();
	}

	#region Playback
	/// <summary>
	/// From a paused mode this only changes state and resumes the existing player. Otherwise it
	/// stops preview output and any colour cue run, switches to the playing mode, stops a leftover
	/// player and builds a new one for the kind of file. The handlers are attached before Start.
	/// </summary>
	void PlayClick(object sender, EventArgs e)
	{
		if (mState == PlaybackMode.ProjectPaused || mState == PlaybackMode.ShowPaused || mState == PlaybackMode.PlaylistPaused)
		{
			OnStateChange(PlaybackMode.Play);
			mPlayer.Resume();
			return;
		}

		EnablePreviewOutput(false);
		mProjectorNameChanged.Reset();
		mStopRequested = false;
		mColorPicker.StopIfRunning();
		OnStateChange(PlaybackMode.Play);
		if (mPlayer != null)
		{
			mPlayer.Stop(true);
		}
		mPreview.Route = null;

		// mState now holds the concrete playing mode set by OnStateChange(Play), and it selects
		// which player to build.
		if (mState == PlaybackMode.ProjectPlaying)
		{
			string audioFile;
			if (mProject.AudioFile != null)
			{
				audioFile = Path.Combine(mProject.Directory, mProject.AudioFile);
			}
			else
			{
				audioFile = null;
			}
			// Without audio, the end time is capped at mProject.GetEndTime(); with audio, the
			// tablet's end time is used as it is.
			if (audioFile == null)
			{
				mPlayer = new ShowPlayer(audioFile, mShowControlTablet.StartTime,
					Math.Min(mShowControlTablet.EndTime, mProject.GetEndTime()), mProject, mShowControlTablet, mVideoWindow.Player);
			}
			else
			{
				mPlayer = new ShowPlayer(audioFile, mShowControlTablet.StartTime, mShowControlTablet.EndTime,
					mProject, mShowControlTablet, mVideoWindow.Player);
			}
		}
		else if (mState == PlaybackMode.ShowPlaying)
		{
			mPreview.Route = null;
			mPlayer = NewShowPlayer();
		}
		else if (mState == PlaybackMode.PlaylistPlaying)
		{
			// Starts from the playlist's first show and skips past shows that fail to load. An
			// empty or wholly unloadable list returns before a player is created.
			mPlaylistEditor.CurrentPlayList.Reset();
			bool loaded = false;
			while (!loaded)
			{
				string showFile = mPlaylistEditor.CurrentPlayList.GetCurrentShow();
				if (showFile == null)
					return;
				mPlaylistEditor.SelectItem(mPlaylistEditor.CurrentPlayList.GetShowIndex());
				try
				{
					mShow = SpaghettiFile.Load(showFile) as Spaghetti.Projects.Show;
					mShowProjectorName = mShow.ProjectorNames[0];
					RefreshProjectorList();
					// A show with zero duration gets 600000 ms, replaced by the audio length when
					// the media player can read it. The track bar then counts seconds, so 600000
					// ms gives a maximum of 600.
					if (mShow.Duration == 0)
					{
						mShow.Duration = 600000;
						if (mShow.AudioFile != null)
						{
							IWMPMedia media = mVideoWindow.Player.newMedia(Path.Combine(mShow.Directory, mShow.AudioFile));
							if (media != null && media.duration != 0)
							{
								mShow.Duration = (int)(media.duration * 1000.0);
								mVideoWindow.Player.currentMedia = media;
							}
						}
					}
					mPreview.Route = null;
					mShowTimeTrackbar.Maximum = mShow.Duration / 1000;
					mShowTimeTrackbar.Value = 0;
					mPlayer = NewShowPlayer();
					loaded = true;
				}
				catch
				{
					mPlaylistEditor.CurrentPlayList.AdvanceShow();
				}
			}
		}

		// These are the same four handlers that PlaybackFinished detaches before it drops the
		// player.
		mPlayer.Finished += PlayerFinished;
		mPlayer.TimeChanged += PlayerTimeChanged;
		mPlayer.SeekCompleted += PlayerSeekCompleted;
		mPlayer.FrameReady += PlayerFrameReady;
		mPlayer.OutputEnabled = mOutputMenu.Checked;
		mPlayer.Start();
	}

	/// <summary>
	/// Only frames for the projector chosen in the preview are drawn: mShowProjectorName for shows
	/// and playlists, the tablet's selected projector for projects. ProjectorIndex indexes the name
	/// list of the loaded show or project.
	/// </summary>
	void PlayerFrameReady(object sender, FrameEventArgs e)
	{
		if (mState == PlaybackMode.ShowPlaying || mState == PlaybackMode.PlaylistPlaying)
		{
			if (mShowProjectorName == mShow.ProjectorNames[e.ProjectorIndex])
			{
				mPreview.SetPoints(e.Strip.Points);
			}
		}
		else if (mState == PlaybackMode.ProjectPlaying)
		{
			if (mShowControlTablet.SelectedProjector == mProject.ProjectorNames[e.ProjectorIndex])
			{
				mPreview.SetPoints(e.Strip.Points);
			}
		}
	}

	void PlayerTimeChanged(object sender, TimeEventArgs e)
	{
		UpdatePlaybackTime(e.Time);
	}

	/// <summary>
	/// Post does not wait for the UI thread. Time is in milliseconds and the track bar in seconds,
	/// clamped to its maximum, so 125400 ms sets 125. While mSettingTime is true, the thumb is left
	/// where the user holds it.
	/// </summary>
	void UpdatePlaybackTime(int time)
	{
		mMainThread.Post(new SendOrPostCallback(delegate(object state)
		{
			if (mState == PlaybackMode.ProjectPlaying)
			{
				mShowControlTablet.SetCurrentTime(time);
			}
			TimeSpan position = TimeSpan.FromMilliseconds(time);
			if ((mState == PlaybackMode.ShowPlaying || mState == PlaybackMode.PlaylistPlaying) && !mSettingTime)
			{
				mShowTimeTrackbar.Value = Math.Min(mShowTimeTrackbar.Maximum, time / 1000);
			}
			mCurrentState.Text = string.Format(StringTable.Get(20657),
				Spaghetti.Properties.Resources.Text087,
				position.Hours,
				position.Minutes,
				position.Seconds);
			mStatusStrip.Refresh();
		}), null);
	}

	/// <summary>
	/// Send blocks the calling thread until PlaybackFinished has run on the captured context.
	/// </summary>
	void PlayerFinished(object sender, EventArgs e)
	{
		mMainThread.Send(new SendOrPostCallback(PlaybackFinished), null);
	}

	/// <summary>
	/// Re-enables the track bar that ShowTimeTrackbarMouseUp disabled when it issued the seek.
	/// </summary>
	void PlayerSeekCompleted(object sender, EventArgs e)
	{
		mShowTimeTrackbar.Enabled = true;
	}

	/// <summary>
	/// Detaches and drops the finished player, then decides what comes next. In a playlist, unless
	/// the user stopped it, the next loadable show starts. With RepeatShows on, the same show or
	/// project range starts again. Otherwise Stop returns to editing. For projects, the tablet
	/// cursor and status text are then reset to the start and the full duration.
	/// </summary>
	void PlaybackFinished(object state)
	{
		mShowTimeTrackbar.Value = 0;
		mVideoWindow.Hide();
		mCurrentState.Text = string.Empty;
		mPlayer.Finished -= PlayerFinished;
		mPlayer.TimeChanged -= PlayerTimeChanged;
		mPlayer.SeekCompleted -= PlayerSeekCompleted;
		mPlayer.FrameReady -= PlayerFrameReady;
		mPlayer = null;

		if (mState == PlaybackMode.PlaylistPlaying && !mStopRequested)
		{
			bool loaded = false;
			while (!loaded)
			{
				// It advances before reading, so the finished show is not replayed. A null show
				// means the list is at its end and playback stops. Load failures are swallowed and
				// the loop advances again.
				mPlaylistEditor.CurrentPlayList.AdvanceShow();
				string showFile = mPlaylistEditor.CurrentPlayList.GetCurrentShow();
				mPlaylistEditor.SelectItem(mPlaylistEditor.CurrentPlayList.GetShowIndex());
				if (showFile == null)
				{
					OnStateChange(PlaybackMode.Stop);
					return;
				}
				try
				{
					mShow = SpaghettiFile.Load(showFile) as Spaghetti.Projects.Show;
					mShowProjectorName = mShow.ProjectorNames[0];
					RefreshProjectorList();
					if (mShow.Duration == 0)
					{
						mShow.Duration = 600000;
						if (mShow.AudioFile != null)
						{
							IWMPMedia media = mVideoWindow.Player.newMedia(Path.Combine(mShow.Directory, mShow.AudioFile));
							if (media != null && media.duration != 0)
							{
								mShow.Duration = (int)(media.duration * 1000.0);
								mVideoWindow.Player.currentMedia = media;
							}
						}
					}
					mPreview.Route = null;
					mShowTimeTrackbar.Maximum = mShow.Duration / 1000;
					mShowTimeTrackbar.Value = 0;
					mPlayer = NewShowPlayer();
					mPlayer.OutputEnabled = mOutputButton.Checked;
					mPlayer.Finished += PlayerFinished;
					mPlayer.TimeChanged += PlayerTimeChanged;
					mPlayer.SeekCompleted += PlayerSeekCompleted;
					mPlayer.FrameReady += PlayerFrameReady;
					mPlayer.Start();
					loaded = true;
				}
				catch
				{
				}
			}
		}
		else if (SpaghettiConfiguration.Instance.RepeatShows && !mStopRequested)
		{
			// A repeated show gets a new player from NewShowPlayer; the branch below rebuilds the
			// project player over the tablet's start and end range.
			if (mState == PlaybackMode.ShowPlaying)
			{
				mPreview.Route = null;
				mPlayer = NewShowPlayer();
				mPlayer.OutputEnabled = mOutputMenu.Checked;
				mPlayer.Finished += PlayerFinished;
				mPlayer.TimeChanged += PlayerTimeChanged;
				mPlayer.SeekCompleted += PlayerSeekCompleted;
				mPlayer.FrameReady += PlayerFrameReady;
				mPlayer.Start();
			}
			else
			{
				string audioFile;
				if (mProject.AudioFile != null)
				{
					audioFile = string.Concat(mProject.Directory, StringTable.Get(19817), mProject.AudioFile);
				}
				else
				{
					audioFile = null;
				}
				mPlayer = new ShowPlayer(audioFile, mShowControlTablet.StartTime,
					Math.Min(mShowControlTablet.EndTime, mProject.GetEndTime()), mProject, mShowControlTablet, mVideoWindow.Player);
				mPlayer.FrameReady += PlayerFrameReady;
				mPlayer.TimeChanged += PlayerTimeChanged;
				mPlayer.OutputEnabled = mOutputMenu.Checked;
				mPlayer.Finished += PlayerFinished;
				mPlayer.SeekCompleted += PlayerSeekCompleted;
				mPlayer.Start();
			}
		}
		else
		{
			OnStateChange(PlaybackMode.Stop);
		}

		// mProject is null in the show and playlist modes, so this reset applies only to projects.
		if (mProject != null)
		{
			mShowControlTablet.SetCurrentTime(mShowControlTablet.StartTime);
			TimeSpan tsDuration = TimeSpan.FromMilliseconds(mProject.Duration);
			mCurrentState.Text = string.Format(StringTable.Get(20657),
				Spaghetti.Properties.Resources.Text069,
				tsDuration.Hours,
				tsDuration.Minutes,
				tsDuration.Seconds);
		}
	}

	/// <summary>
	/// Stop is disabled at once so it cannot be requested twice, and mStopRequested keeps
	/// PlaybackFinished from advancing or repeating. This method does not change mState; the return
	/// to editing happens in PlaybackFinished.
	/// </summary>
	void StopClick(object sender, EventArgs e)
	{
		if (mPlayer == null)
			return;

		mStopMenu.Enabled = mStopButton.Enabled = false;
		mStopRequested = true;
		mPlayer.Stop(true);
	}

	/// <summary>
	/// Pauses the player, then lets OnStateChange map Pause to the paused mode for the current kind
	/// of file.
	/// </summary>
	void PauseClick(object sender, EventArgs e)
	{
		if (mPlayer != null)
		{
			mPlayer.Pause();
		}
		OnStateChange(PlaybackMode.Pause);
	}

	void OutputClick(object sender, EventArgs e)
	{
	}

	void ShowTimeTrackbarMouseDown(object sender, MouseEventArgs e)
	{
		mSettingTime = true;
	}

	/// <summary>
	/// A mouse-up within 100 ms of the previous one is ignored and mSettingTime stays set.
	/// Otherwise the bar is disabled until SeekCompleted, and the player seeks to the thumb's value
	/// in seconds. The release time is recorded in both cases.
	/// </summary>
	void ShowTimeTrackbarMouseUp(object sender, MouseEventArgs e)
	{
		TimeSpan elapsed = DateTime.UtcNow - lastTrackbarRelease;
		if (elapsed.TotalMilliseconds > 100)
		{
			mShowTimeTrackbar.Enabled = false;
			if (mPlayer != null)
			{
				mPlayer.Seek(mShowTimeTrackbar.Value);
			}
			mSettingTime = false;
		}
		lastTrackbarRelease = DateTime.UtcNow;
	}
	#endregion

	/// <summary>
	/// A positive frame rate selects the frame-based controller for mShow. Otherwise the timed
	/// player is used.
	/// </summary>
	ControllerBase NewShowPlayer()
	{
		if (mShow.FrameRate > 0)
			return new PlaybackController(mShow, mVideoWindow.Player);
		return new WmpProjectorPlayer(mShow, mVideoWindow.Player);
	}

	/// <summary>
	/// The window is modeless. The menu is disabled while it is open, and ProjectorSettingsClosed
	/// re-enables it and disposes the form.
	/// </summary>
	void ProjectorSettingsMenuClick(object sender, EventArgs e)
	{
		ProjectorSettingsForm form = new ProjectorSettingsForm();
		form.FormClosed += new FormClosedEventHandler(ProjectorSettingsClosed);
		mProjectorSettingsMenu.Enabled = false;
		form.Show(this);
	}

	void ProjectorSettingsClosed(object sender, FormClosedEventArgs e)
	{
		mProjectorSettingsMenu.Enabled = true;
		(sender as Form).Dispose();
	}

	void AboutMenuClick(object sender, EventArgs e)
	{
		new AboutForm().ShowDialog();
	}

	void InfoMenuClick(object sender, EventArgs e)
	{
		new InfoForm().ShowDialog();
	}

	#region Effects
	/// <summary>
	/// Rebuilds the effects list for the selected timeline element. For an animation the first row
	/// is its frame source, followed by its effects; other effect elements list effects only, which
	/// is why the move and remove handlers use an offset of 1 or 0. TTL and DMX elements bind their
	/// device panels, which are looked up by the owning layer's DeviceID. Panels are shown only
	/// while the colour cue view is off.
	/// </summary>
	void TimelineElementSelected(object sender, EffectsElementHost e)
	{
		EffectsElementBase element = e.Element as EffectsElementBase;
		mAddEffectToolStrip.Enabled = element != null;
		mEffectsList.Items.Clear();

		Animation animation = element as Animation;
		if (animation != null)
		{
			mEffectsList.Tag = e;
			ListViewItem item = new ListViewItem(animation.FrameSource.ToString(), animation.FrameSource.ImageIndex);
			item.Tag = animation.FrameSource;
			mEffectsList.Items.Add(item);
			foreach (Effect effect in animation.Effects)
			{
				item = new ListViewItem(effect.ToString(), effect.ImageIndex);
				item.Tag = effect;
				mEffectsList.Items.Add(item);
			}
			// CurrentConfigItem is the list index saved by EffectsListSelectedIndexChanged, so it
			// counts the source row as well.
			if (animation.CurrentConfigItem >= 0)
			{
				mEffectsList.Items[animation.CurrentConfigItem].Selected = true;
			}
			else
			{
				mEffectsList.Items[0].Selected = true;
			}
			if (!mColorCueButton.Checked)
			{
				mEffectsContainer.Visible = true;
			}
		}
		else
		{
			mEffectsContainer.Visible = false;
		}

		EffectElement effectElement = element as EffectElement;
		if (effectElement != null)
		{
			mEffectsList.Tag = e;
			foreach (Effect effect in effectElement.Effects)
			{
				ListViewItem item = new ListViewItem(effect.ToString(), effect.ImageIndex);
				item.Tag = effect;
				mEffectsList.Items.Add(item);
			}
			if (effectElement.CurrentConfigItem >= 0)
			{
				mEffectsList.Items[effectElement.CurrentConfigItem].Selected = true;
			}
			else if (effectElement.Effects.Length > 0)
			{
				mEffectsList.Items[0].Selected = true;
			}
			else
			{
				// With no effects there is no row to select, so the handler is called directly to
				// hide the editors and set the buttons for no selection.
				EffectsListSelectedIndexChanged(mEffectsList, EventArgs.Empty);
			}
			if (!mColorCueButton.Checked)
			{
				mEffectsContainer.Visible = true;
			}
		}

		TtlElement ttlElement = e.Element as TtlElement;
		if (ttlElement != null)
		{
			TtlDeviceDefinition definition = HI.Common.Configuration.Devices.DeviceDefinitions.Instance.GetTtlDefinition(e.Timeline.OwnerLayer.DeviceID);
			mTtlSelector.Bind(ttlElement, definition, ttlElement.GetTtlValue(0));
			if (!mColorCueButton.Checked)
			{
				mTtlSelector.Visible = true;
			}
		}
		else
		{
			mTtlSelector.Visible = false;
		}

		DmxElement dmxElement = e.Element as DmxElement;
		if (dmxElement == null)
		{
			mDmxPanel.Visible = false;
			return;
		}
		DmxDeviceDef dmxDefinition = HI.Common.Configuration.Devices.DeviceDefinitions.Instance.GetDmxDefinition(e.Timeline.OwnerLayer.DeviceID);
		mDmxPanel.Bind(dmxElement, dmxDefinition);
		if (!mColorCueButton.Checked)
		{
			mDmxPanel.Visible = true;
		}
	}

	/// <summary>
	/// Adds a rotate effect with all-zero parameters to the selected element and appends a selected
	/// row for it. The other add handlers below follow the same pattern with their own default
	/// values.
	/// </summary>
	void AddRotateClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		Rotate effect = new Rotate(0, 0, 0, 0, 0, 0);
		element.AddEffect(effect);
		// The row icon index is fixed per effect type in these handlers: 1 for both rotate kinds,
		// 2 for scale and translate, 3 for colour change, 4 for waves, 5 for fade and 8 for
		// strobe. Draw uses the effect's own ImageIndex. These values must match the order of
		// mEffectImages.
		ListViewItem item = new ListViewItem(effect.Name, 1);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	void AddColorChangeClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		ColorChange effect = new ColorChange(ColorChange.ColorTypes.Source, Color.Red, ColorChange.ColorTypes.Source, Color.Red, true, 1f, true, 1, 1);
		element.AddEffect(effect);
		// PostLoadProcess is given the element only after AddEffect has attached the effect to it.
		effect.PostLoadProcess(element);
		ListViewItem item = new ListViewItem(effect.ToString(), 3);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
	}

	void AddScaleTranslateClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		ScaleTranslate effect = new ScaleTranslate(1f, 1f, new Point(0, 0), 1f, 1f, new Point(0, 0), true, ScaleTranslate.ScaleTranslateRepeatType.None, 0);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.ToString(), 2);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
	}

	void AddRotateToAngleClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		RotateToAngle effect = new RotateToAngle(0, 0, 0, 0, 0, 0);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.Name, 1);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	void AddWavesClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		Waves effect = new Waves(0, 0, 0, 0, 0, 0, 0, 0, 0);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.Name, 4);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	void AddFadeClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		Fade effect = new Fade(true, true, 0f, 0f);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.Name, 5);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	void AddStrobeClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		Strobe effect = new Strobe(true, 60, 0.1, 1);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.Name, 8);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	void AddDrawClick(object sender, EventArgs e)
	{
		EffectsElementBase element = mShowControlTablet.SelectedElement as EffectsElementBase;
		if (element == null)
			return;

		Draw effect = new Draw(Draw.DrawModes.DrawFromStart, true, 0f, true, 0f);
		element.AddEffect(effect);
		ListViewItem item = new ListViewItem(effect.Name, effect.ImageIndex);
		item.Tag = effect;
		item.Selected = true;
		mEffectsList.Items.Add(item);
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	/// <summary>
	/// The match is on exact type, so a subclass of a panel type is not found. It returns null when
	/// CreateEffectEditors made no editor of that type.
	/// </summary>
	IEffectEditor FindEffectEditor(Type type)
	{
		foreach (Control control in mEffectEditors)
		{
			if (control.GetType() == type)
			{
				return control as IEffectEditor;
			}
		}
		return null;
	}

	/// <summary>
	/// Stores the selected row index, or -1 when nothing is selected, as the element's
	/// CurrentConfigItem. It then shows one editor for the row's tag, the animation editor for an
	/// ILDA source, the text editor for a text source or the effect's registered panel, and hides
	/// all the others.
	/// </summary>
	void EffectsListSelectedIndexChanged(object sender, EventArgs e)
	{
		EffectsElementHost host = mEffectsList.Tag as EffectsElementHost;
		EffectsElementBase element = host.Element as EffectsElementBase;
		ListView.SelectedIndexCollection selectedIndices = mEffectsList.SelectedIndices;
		int index = -1;
		object tag = null;
		if (selectedIndices.Count > 0)
		{
			index = selectedIndices[0];
			tag = mEffectsList.Items[index].Tag;
		}
		element.CurrentConfigItem = index;

		if (tag is IldaSource)
		{
			mAnimationEditor.BoundElement = host;
			mAnimationEditor.Visible = true;
			mTextEditor.Visible = false;
			foreach (Control editor in mEffectEditors)
			{
				editor.Visible = false;
			}
		}
		else if (tag is TextSource)
		{
			mTextEditor.Document = host;
			mTextEditor.Visible = true;
			mAnimationEditor.Visible = false;
			foreach (Control editor in mEffectEditors)
			{
				editor.Visible = false;
			}
		}
		else if (tag is Effect)
		{
			Effect effect = tag as Effect;
			IEffectEditor activeEditor = FindEffectEditor(effect.ConfigPanelType);
			activeEditor.Host = host;
			activeEditor.Effect = effect;
			mAnimationEditor.Visible = false;
			mTextEditor.Visible = false;
			foreach (Control editor in mEffectEditors)
			{
				editor.Visible = (object)editor == activeEditor;
			}
		}
		else
		{
			mAnimationEditor.Visible = false;
			mTextEditor.Visible = false;
			foreach (Control editor in mEffectEditors)
			{
				editor.Visible = false;
			}
		}

		// itemOffset is the number of rows above the first effect: 1 when row 0 is a frame source,
		// 0 when it is an effect. Moving up needs an effect row above, moving down needs a row
		// below, and removing accepts any effect row. Example: a source plus three effects with
		// row 1 selected disables up and enables down and remove.
		int itemOffset = 1;
		if (mEffectsList.Items.Count > 0 && mEffectsList.Items[0].Tag is Effect)
		{
			itemOffset = 0;
		}
		mMoveUpButton.Enabled = index > itemOffset;
		mMoveDownButton.Enabled = index >= itemOffset && index < mEffectsList.Items.Count - 1;
		mRemoveEffectButton.Enabled = index >= itemOffset;
	}

	/// <summary>
	/// Converts the row to an effect index by subtracting itemOffset, then moves the effect one
	/// place earlier in both the array and the list. With a source row, row 2 is effects[1], which
	/// is reinserted at effect index 0 and row 1. This relies on the button being enabled only when
	/// the row above is an effect.
	/// </summary>
	void MoveEffectUpClick(object sender, EventArgs e)
	{
		EffectsElementHost host = mEffectsList.Tag as EffectsElementHost;
		EffectsElementBase element = host.Element as EffectsElementBase;
		ListView.SelectedIndexCollection selectedIndices = mEffectsList.SelectedIndices;
		if (selectedIndices.Count == 0)
			return;

		int index = selectedIndices[0];
		int itemOffset = 1;
		if (mEffectsList.Items[0].Tag is Effect)
		{
			itemOffset = 0;
		}
		List<Effect> effects = new List<Effect>(element.Effects);
		Effect effect = effects[index - itemOffset];
		effects.Remove(effect);
		effects.Insert(index - (itemOffset + 1), effect);
		ListViewItem item = mEffectsList.SelectedItems[0];
		mEffectsList.Items.Remove(item);
		mEffectsList.Items.Insert(index - 1, item);
		element.Effects = effects.ToArray();
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	/// <summary>
	/// index + (1 - itemOffset) is the effect's array position plus one. With a source row, row 1
	/// holds effects[0], which moves to effect index 1 and row 2.
	/// </summary>
	void MoveEffectDownClick(object sender, EventArgs e)
	{
		EffectsElementHost host = mEffectsList.Tag as EffectsElementHost;
		EffectsElementBase element = host.Element as EffectsElementBase;
		ListView.SelectedIndexCollection selectedIndices = mEffectsList.SelectedIndices;
		if (selectedIndices.Count == 0)
			return;

		int index = selectedIndices[0];
		int itemOffset = 1;
		if (mEffectsList.Items[0].Tag is Effect)
		{
			itemOffset = 0;
		}
		List<Effect> effects = new List<Effect>(element.Effects);
		Effect effect = effects[index - itemOffset];
		effects.Remove(effect);
		effects.Insert(index + (1 - itemOffset), effect);
		ListViewItem item = mEffectsList.SelectedItems[0];
		mEffectsList.Items.Remove(item);
		mEffectsList.Items.Insert(index + 1, item);
		element.Effects = effects.ToArray();
		element.CreateMarkerBitmap();
		mProject.IsDirty = true;
	}

	/// <summary>
	/// After the removal, the row now at the same index is selected, or the one above when the last
	/// row went. If the list is now empty, the selection handler is called directly so that the
	/// editors and buttons are reset.
	/// </summary>
	void RemoveEffectClick(object sender, EventArgs e)
	{
		EffectsElementHost host = mEffectsList.Tag as EffectsElementHost;
		EffectsElementBase element = host.Element as EffectsElementBase;
		ListView.SelectedIndexCollection selectedIndices = mEffectsList.SelectedIndices;
		if (selectedIndices.Count == 0)
			return;

		int index = selectedIndices[0];
		int itemOffset = 1;
		if (mEffectsList.Items[0].Tag is Effect)
		{
			itemOffset = 0;
		}
		List<Effect> effects = new List<Effect>(element.Effects);
		Effect effect = effects[index - itemOffset];
		effects.Remove(effect);
		ListViewItem item = mEffectsList.SelectedItems[0];
		mEffectsList.Items.Remove(item);
		if (mEffectsList.Items.Count > index)
		{
			mEffectsList.Items[index].Selected = true;
		}
		else if (mEffectsList.Items.Count > 0)
		{
			// For an animation the source row always remains, so the list becomes empty only for
			// other effect elements.
			mEffectsList.Items[index - 1].Selected = true;
		}
		else
		{
			EffectsListSelectedIndexChanged(mEffectsList, EventArgs.Empty);
		}
		element.Effects = effects.ToArray();
		element.CreateMarkerBitmap();
	}

	/// <summary>
	/// The two view buttons act as a pair: the clicked one is checked, the colour picker shows only
	/// in cue view, and in effects view the effects panel or TTL selector returns for a selected
	/// animation or TTL element. The DMX panel is hidden in both views.
	/// </summary>
	void EditorViewButtonClick(object sender, EventArgs e)
	{
		mColorCueButton.Checked = sender == mColorCueButton;
		mColorPicker.Visible = sender == mColorCueButton;
		mEffectsViewButton.Checked = sender == mEffectsViewButton;
		TimedElement element = mShowControlTablet.SelectedElement;
		mEffectsContainer.Visible = element is Animation && sender == mEffectsViewButton;
		mTtlSelector.Visible = element is TtlElement && sender == mEffectsViewButton;
		mDmxPanel.Visible = false;
	}

	/// <summary>
	/// Shared by every editor's Changed event, and it needs an open project.
	/// </summary>
	void EditorChanged(object sender, EventArgs e)
	{
		mProject.IsDirty = true;
	}
	#endregion

	#region Colour cues
	/// <summary>
	/// Cue keys are the player position rounded down to 10 ms steps: 12.3456 s gives (int)1234.56 *
	/// 10 = 12340. A second colour for an existing key is ignored.
	/// </summary>
	void ColorPickerColorChanged(object sender, ColorChangedEventArgs e)
	{
		int position = (int)(mVideoWindow.Player.Ctlcontrols.currentPosition * 100.0) * 10;
		if (mProject.CueTimes.Keys.Contains(position))
			return;

		mProject.CueTimes.Add(position, e.Color);
		mShowControlTablet.Invalidate();
	}

	/// <summary>
	/// Starts the media player at the tablet's current time, converted from milliseconds to
	/// seconds, and turns on the position timer that moves the tablet cursor along with playback.
	/// </summary>
	void ColorPickerStarted(object sender, EventArgs e)
	{
		mShowControlTablet.SetCurrentTime(mShowControlTablet.CurrentTime);
		mVideoWindow.Player.Ctlcontrols.currentPosition = mShowControlTablet.CurrentTime / 1000.0;
		mVideoWindow.Player.Ctlcontrols.play();
		mPositionTimer.Enabled = true;
	}

	void ColorPickerStopped(object sender, EventArgs e)
	{
		mPositionTimer.Enabled = false;
		mVideoWindow.Player.Ctlcontrols.stop();
	}

	void PositionTimerTick(object sender, EventArgs e)
	{
		// Converts the player position from seconds back into the tablet's milliseconds.
		mShowControlTablet.SetCurrentTime((int)(mVideoWindow.Player.Ctlcontrols.currentPosition * 1000.0));
	}
	#endregion

	void ProjectSettingsClick(object sender, EventArgs e)
	{
		using (MappingsDialog dialog = new MappingsDialog(mProject))
		{
			dialog.ShowDialog();
		}
	}

	/// <summary>
	/// Keeps the right pane at least Panel2MinSize wide by pulling the splitter left when the
	/// container shrinks. Example: width 800, minimum 150, splitter width 4 and distance 700 leave
	/// 96, which is too little, so the distance becomes 646.
	/// </summary>
	void MainSplitContainerSizeChanged(object sender, EventArgs e)
	{
		if(mMainSplitContainer.Width - mMainSplitContainer.SplitterDistance < 
			mMainSplitContainer.Panel2MinSize + mMainSplitContainer.SplitterWidth)
		{
			mMainSplitContainer.SplitterDistance = mMainSplitContainer.Width - mMainSplitContainer.Panel2MinSize - mMainSplitContainer.SplitterWidth;
		}
	}

	/// <summary>
	/// Returns early while the bottom pane is collapsed or the window is minimised. Otherwise the
	/// bottom pane is held at least Panel2MinSize + 3 tall. Example: height 700, splitter 4 and
	/// distance 600 leave 96; with a minimum of 150 the distance becomes 700 - 150 - 4 - 3 = 543.
	/// </summary>
	void EffectsSplitContainerSizeChanged(object sender, EventArgs e)
	{
		if(mEffectsSplitContainer.Panel2Collapsed == true)
			return;
		else if(WindowState==FormWindowState.Minimized)
			return;

		int siz=(mEffectsSplitContainer.Height-mEffectsSplitContainer.SplitterDistance-mEffectsSplitContainer.SplitterWidth);
		int min=mEffectsSplitContainer.Panel2MinSize+3;
		if(siz<min)
			mEffectsSplitContainer.SplitterDistance = mEffectsSplitContainer.Height - mEffectsSplitContainer.Panel2MinSize - mEffectsSplitContainer.SplitterWidth-3;

		// Raising the top pane's minimum to the height that remains after the tool strip container
		// and the tablet's collapsed height limits how tall the bottom pane can be dragged.
		// mMinPanel1Size stays the floor.
		mEffectsSplitContainer.Panel1MinSize = Math.Max(mMinPanel1Size,
			mEffectsSplitContainer.Height - mFullScreenToolStripContainer.Height-mShowControlTablet.CollapsedHeight-mEffectsSplitContainer.SplitterWidth-2);
	}

	void TimelinePanelResized(object sender, EventArgs e)
	{
		// When the tablet changes size, the bottom pane's minimum follows its expanded height, the
		// size rules are applied again and the splitter is moved to 1.
		mEffectsSplitContainer.Panel2MinSize = mFullScreenToolStripContainer.Height + mShowControlTablet.ExpandedHeight;
		EffectsSplitContainerSizeChanged(sender, e);
		mEffectsSplitContainer.SplitterDistance = 1;
	}

	void MAudioPanelCheckedChanged(object sender, EventArgs e)
	{
		SpaghettiConfiguration.Instance.ShowAudioPanel = mShowControlTablet.ShowMicPanel;
		SpaghettiConfiguration.Instance.Save();
	}

	/// <summary>
	/// Rebuilt on every opening so it reflects the list saved by AddToRecentFiles, and it replaces
	/// the placeholder item from InitializeComponent. Entries are numbered from 1 and keep the full
	/// path in Tag.
	/// </summary>
	void RecentMenuOpening(object sender, EventArgs e)
	{
		string[] sFiles = SpaghettiConfiguration.Instance.RecentFiles;

		ToolStripMenuItem menu = (ToolStripMenuItem)sender;
		ToolStripItemCollection items = menu.DropDownItems;

		items.Clear();
		for(int i=0; i < sFiles.Length; i++)
		{
			ToolStripMenuItem item = new ToolStripMenuItem((i+1).ToString() + " " + sFiles[i]);
			item.Tag = sFiles[i];
			item.Click += RecentEditItem_Click;
			menu.DropDownItems.Add(item);
		}
	}

	/// <summary>
	/// Failures are reported the same way as other opens, and the entry stays in the recent list.
	/// </summary>
	void RecentEditItem_Click(object sender, EventArgs e)
	{
		string path = (string)((ToolStripMenuItem)sender).Tag;
		try {
			OpenFile(path);
		}
		catch (Exception x)
		{
			MessageBox.Show(
				string.Format(Spaghetti.Properties.Resources.Text111 + StringTable.Get(24512), path, x.Message),
				Application.ProductName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Warning);
		}
	}

	/// <summary>
	/// A maximised window is first moved to the screen that contained the saved bounds, so it
	/// maximises on that screen.
	/// </summary>
	protected override void OnLoad(System.EventArgs e)
	{
		base.OnLoad(e);

		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		Screen screen = Screen.FromRectangle(configuration.WindowPosition);
		if (configuration.WindowState == FormWindowState.Maximized)
		{
			this.Location = new Point(screen.WorkingArea.Left, screen.WorkingArea.Top);
			this.WindowState = FormWindowState.Maximized;
			return;
		}

		// Saved bounds are only restored if they fit entirely inside the working area of that
		// screen. Otherwise, or before any bounds were saved, the default placement is kept.
		if (!configuration.WindowPosition.IsEmpty &&
			configuration.WindowPosition.Left >= 0 &&
			configuration.WindowPosition.Left + configuration.WindowPosition.Width <= screen.WorkingArea.Left + screen.WorkingArea.Width &&
			configuration.WindowPosition.Top >= 0 &&
			configuration.WindowPosition.Top + configuration.WindowPosition.Height <= screen.WorkingArea.Top + screen.WorkingArea.Height)
		{
			Location = configuration.WindowPosition.Location;
			Size = configuration.WindowPosition.Size;
		}
	}

	protected override void OnShown(EventArgs e)
	{
		Startup.Initialize();
		this.BringToFront();
		base.OnShown(e);
	}

	bool IsTransient()
	{
		return false;
	}

	protected override void OnClosing(CancelEventArgs e)
	{
		if(mPlayer != null)
			mPlayer.Stop(true);

		if(IsTransient())
		{
			e.Cancel = true;
		}
		base.OnClosing(e);
	}

	/// <summary>
	/// Devices are closed, then the window state and bounds are saved for OnLoad. For a maximised
	/// window, Location and Size are the maximised bounds, and OnLoad uses them only to pick the
	/// screen.
	/// </summary>
	protected override void OnClosed(EventArgs e)
	{
		DeviceFactory.CloseAll();

		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		configuration.WindowState = WindowState;
		configuration.WindowPosition = new Rectangle(this.Location, this.Size);
		configuration.Save();

		base.OnClosed(e);
	}

	void TestIldaMenuClick(object sender, EventArgs e)
	{
		OpenFileDialog dlg = new OpenFileDialog();
		if (dlg.ShowDialog() != DialogResult.OK)
			return;

		// Shows the checksum of the chosen file's strip set in SplitCountDialog.
		StripSet strips = StripSet.LoadFile(dlg.FileName);
		SplitCountDialog dialog = new SplitCountDialog(strips.Checksum);
		dialog.ShowDialog();
	}

	/// <summary>
	/// Output is stopped while devices are remapped. The menus and projector list are then
	/// refreshed from the configuration, which may have changed, before output resumes on the
	/// projector now selected.
	/// </summary>
	void ProjectorConfigurationClick(object sender, EventArgs e)
	{
		EnablePreviewOutput(false);

		using(var dialog = new DeviceMappingForm())
		{
			dialog.ShowDialog();
		}

		SpaghettiConfiguration configuration = SpaghettiConfiguration.Instance;
		mProjectorSettingsMenu.Enabled = (configuration.ProjectorConfigs.Length > 0);
		ttlToolStripMenuItem.Enabled = (configuration.TtlDeviceConfigs.Length > 0);

		RefreshProjectorList();
		EnablePreviewOutput(true);
	}

	/// <summary>
	/// Fills the combo according to the mode: configured projectors when no file or a project is
	/// open, the show's projectors while a show or playlist plays, and nothing otherwise. The combo
	/// is sorted, so indexes are positions in alphabetical order, not in configuration order.
	/// </summary>
	void RefreshProjectorList()
	{
		mProjectorCombo.Items.Clear();
		switch (mState)
		{
			case PlaybackMode.None:
			case PlaybackMode.ProjectEditing:
				foreach (ProjectorConfiguration config in SpaghettiConfiguration.Instance.ProjectorConfigs)
				{
					mProjectorCombo.Items.Add(config.Name);
				}
				// With no projectors configured, the combo stays empty and mProjectorName keeps
				// its previous value.
				if (SpaghettiConfiguration.Instance.ProjectorConfigs.Length <= 0)
					return;

				// FindString is a case-insensitive prefix match. A match at index 0 takes the
				// default branch, which also selects 0 and stores the first item as
				// mProjectorName. Setting SelectedIndex can raise
				// ProjectorComboSelectedIndexChanged, which updates the name and restarts output.
				int index = mProjectorCombo.FindString(mProjectorName);
				if (index > 0)
				{
					mProjectorCombo.SelectedIndex = index;
					return;
				}
				mProjectorCombo.SelectedIndex = 0;
				mProjectorName = mProjectorCombo.SelectedItem.ToString();
				return;

			case PlaybackMode.ShowPlaying:
			case PlaybackMode.PlaylistPlaying:
				foreach (string name in mShow.ProjectorNames)
				{
					mProjectorCombo.Items.Add(name);
				}
				// Falls back to the first projector in sorted order when the current one is not
				// found, or when it is already first.
				if (mShow.ProjectorNames.Length > 0)
				{
					int showIndex = mProjectorCombo.FindString(mShowProjectorName);
					if (showIndex > 0)
					{
						mProjectorCombo.SelectedIndex = showIndex;
					}
					else
					{
						mProjectorCombo.SelectedIndex = 0;
					}
				}
				return;

			default:
				return;
		}
	}

	void RepeatShowsClick(object sender, EventArgs e)
	{
		// CheckOnClick has already toggled the item by the time Click fires, so Checked is the new
		// value.
		SpaghettiConfiguration.Instance.RepeatShows = mRepeatShowsMenu.Checked;
		SpaghettiConfiguration.Instance.Save();
	}

	/// <summary>
	/// Edits the mappings of the open project, or else of the last loaded show, and returns when
	/// neither exists.
	/// </summary>
	void MappingsMenuClick(object sender, EventArgs e)
	{
		string[] projectorNames;
		TtlDeviceConfiguration[] ttlConfigs;
		DmxDeviceConfiguration[] dmxConfigs;
		string id;
		if (mProject != null)
		{
			projectorNames = mProject.ProjectorNames;
			ttlConfigs = mProject.TtlDeviceConfigurations;
			dmxConfigs = mProject.DmxDeviceConfigurations;
			id = mProject.ID;
		}
		else if (mShow != null)
		{
			projectorNames = mShow.ProjectorNames;
			ttlConfigs = mShow.TtlDeviceConfigurations;
			dmxConfigs = mShow.DmxDeviceConfigurations;
			id = mShow.ID;
		}
		else
		{
			return;
		}

		Spaghetti.ShowMap map = Spaghetti.ShowMap.Load(id, projectorNames, ttlConfigs, dmxConfigs);
		using (MappingEditorForm dialog = new MappingEditorForm(map, id, projectorNames, ttlConfigs, dmxConfigs))
		{
			dialog.ShowDialog();
		}
	}

	void TtlMenuClick(object sender, EventArgs e)
	{
	}

	void ShowToolStrips()
	{
		mEffectListToolStrip.Visible = true;
		mAddEffectToolStrip.Visible = true;
		mEditorToolStrip.Visible = true;
	}

	/// <summary>
	/// Switches the preview source to the timeline, so later route changes in the preview are not
	/// forwarded, and sends the selected route to the projector.
	/// </summary>
	void TimelineRouteSelected(object sender, DeviceEventArgs e)
	{
		mOutputState = OutputStateKind.TimelinePreview;
		if (mProjectorPump != null)
		{
			mProjectorPump.SetFrame(e.Device);
		}
	}

	/// <summary>
	/// Forwards the preview's route to the projector only while the preview is showing a browsed
	/// file.
	/// </summary>
	void PreviewRouteChanged(object sender, DeviceEventArgs e)
	{
		if (mProjectorPump == null)
			return;

		if (mProjectorName != null && mOutputState == OutputStateKind.FilePreview)
		{
			mProjectorPump.SetFrame(e.Device);
		}
	}

	/// <summary>
	/// A click on the checked item unchecks it through CheckOnClick and returns without saving,
	/// leaving no language checked. Otherwise the other items are unchecked and the choice is
	/// saved. The constructor applies the culture, so the choice takes effect the next time the
	/// form is built.
	/// </summary>
	void LanguageMenuClick(object sender, EventArgs e)
	{
		ToolStripMenuItem item=sender as ToolStripMenuItem;
		if(item.Checked == false)
		{
			return;
		}

		Languages language = Languages.English;
		if(sender == mEnglishMenu)
		{
			language = Languages.English;
			mFrenchMenu.Checked = false;
			mGermanMenu.Checked = false;
			mRussianMenu.Checked = false;
		}
		else if(sender == mFrenchMenu)
		{
			language = Languages.French;
			mEnglishMenu.Checked = false;
			mGermanMenu.Checked = false;
			mRussianMenu.Checked = false;
		}
		else if(sender == mGermanMenu)
		{
			language = Languages.German;
			mEnglishMenu.Checked = false;
			mFrenchMenu.Checked = false;
			mRussianMenu.Checked = false;
		}
		else if(sender == mRussianMenu)
		{
			language = Languages.Russian;
			mEnglishMenu.Checked = false;
			mFrenchMenu.Checked = false;
			mGermanMenu.Checked = false;
		}
		SpaghettiConfiguration.Instance.Language = language;
		SpaghettiConfiguration.Instance.Save();

		MessageBox.Show(Spaghetti.Properties.Resources.Text093,
			Application.ProductName,
			MessageBoxButtons.OK,
			MessageBoxIcon.Information);
	}

	void ScreenBlackOutMenuClick(object sender, EventArgs e)
	{
		// Checked already holds the toggled value; the setting is read when a playing mode starts.
		SpaghettiConfiguration.Instance.ScreenBlackOut=mScreenBlackOutMenu.Checked;
		SpaghettiConfiguration.Instance.Save();
	}

	void FullScreenClick(object sender, EventArgs e)
	{
		SetFullScreen(true);
	}

	/// <summary>
	/// Turning full screen on first tears down any existing overlays, then opens an overlay on
	/// every screen except the configured video display and hides the cursor. Turning it off
	/// restores the cursor, detaches the close handler before closing each overlay so
	/// CloseFullScreenForm is not re-entered, and re-enables the button.
	/// </summary>
	void SetFullScreen(bool show)
	{
		if (show)
		{
			if (mScreenOverlays != null)
			{
				SetFullScreen(false);
			}

			mScreenOverlays = new List<ScreenOverlayForm>();

			string videoDisplay = SpaghettiConfiguration.Instance.VideoDisplay;
			foreach(System.Windows.Forms.Screen screen in Screen.AllScreens)
			{
				if(videoDisplay != null)
				{
					int idx = screen.DeviceName.LastIndexOf('\\');
					if(screen.DeviceName.Substring(idx + 1) == videoDisplay)
					{
						continue;
					}
				}

				ScreenOverlayForm form = new ScreenOverlayForm(screen);
				mScreenOverlays.Add(form);
				form.FormClosed += new FormClosedEventHandler(CloseFullScreenForm);
				form.Show();
			}
			mFullScreenButton.Enabled = false;
			Cursor.Hide();
			return;
		}

		Cursor.Show();
		if (mScreenOverlays == null)
			return;

		foreach(ScreenOverlayForm form in mScreenOverlays)
		{
			form.FormClosed -= CloseFullScreenForm;
			form.Close();
			form.Dispose();
		}
		mScreenOverlays = null;
		mFullScreenButton.Enabled = true;
		this.Focus();
	}

	/// <summary>
	/// Closing any one overlay ends full screen for all of them.
	/// </summary>
	void CloseFullScreenForm(object sender, FormClosedEventArgs e)
	{
		SetFullScreen(false);
		(sender as Form).Close();
	}

	/// <summary>
	/// While editing, the pump is restarted on the newly chosen projector. During show or playlist
	/// playback only the preview's projector changes. Other modes ignore the selection.
	/// </summary>
	void ProjectorComboSelectedIndexChanged(object sender, EventArgs e)
	{
		switch (mState)
		{
			case PlaybackMode.None:
			case PlaybackMode.ProjectEditing:
				EnablePreviewOutput(false);
				mProjectorName = mProjectorCombo.SelectedItem.ToString();
				EnablePreviewOutput(true);
				break;
			case PlaybackMode.ShowPlaying:
			case PlaybackMode.PlaylistPlaying:
				mShowProjectorName = mProjectorCombo.SelectedItem.ToString();
				break;
		}
	}

	void TimelineMappingsChanged(object sender, EventArgs e)
	{
		Spaghetti.ShowMap.CheckMappings(mProject.ID, mProject.ProjectorNames, mProject.TtlDeviceConfigurations, mProject.DmxDeviceConfigurations);
	}

	/// <summary>
	/// The history is a stack in which a group is recorded as a start marker, its states, then an
	/// end marker. Popping an end marker undoes entries newest first until the start marker, so the
	/// group is undone as one step; the markers themselves are not undone. Each end marker is
	/// assumed to have a matching start marker.
	/// </summary>
	void UndoMenuClick(object sender, EventArgs e)
	{
		if (!mEditMenu.Enabled || mProject.UndoHistory.Count == 0)
			return;

		HistoryState state = mProject.UndoHistory.Pop();
		if (state is UndoGroupEnd)
		{
			while (!((state = mProject.UndoHistory.Pop()) is UndoGroupStart))
			{
				state.Undo();
			}
		}
		else
		{
			state.Undo();
		}
		mShowControlTablet.Refresh();
	}

	void MEditMenuDropDownOpening(object sender, EventArgs e)
	{
		// Undo is enabled only when there is history. An open project is needed, which holds
		// whenever the Edit menu is visible and enabled.
		mUndoMenu.Enabled = mProject.UndoHistory.Count > 0;
	}

	/// <summary>
	/// Concatenates the strips of all selected files in path order, sorted as strings so that a
	/// path ending in frame10 comes before one ending in frame2, and writes them as one true-colour
	/// 3D file. Cancelling either dialog writes nothing. Any load or save error is reported in a
	/// single message.
	/// </summary>
	void MergeIldaFilesClick(object sender, EventArgs e)
	{
		try
		{
			List<string> files;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = string.Concat(Spaghetti.Properties.Resources.Text049, StringTable.Get(20527));
				dialog.Title = Spaghetti.Properties.Resources.Text079;
				dialog.Multiselect = true;
				if (dialog.ShowDialog() != DialogResult.OK)
					return;
				files = new List<string>(dialog.FileNames);
				files.Sort();
			}

			List<ColorStrip> strips = new List<ColorStrip>();
			foreach (string file in files)
			{
				strips.AddRange(StripSet.LoadFile(file).Strips);
			}

			using (SaveFileDialog saveDialog = new SaveFileDialog())
			{
				saveDialog.Filter = string.Concat(Spaghetti.Properties.Resources.Text049, StringTable.Get(20527));
				if (saveDialog.ShowDialog() == DialogResult.OK)
				{
					StripSet.SaveStrips(saveDialog.FileName, strips.ToArray(), IldaFormat.TrueColor3D, false);
				}
			}
		}
		catch (Exception x)
		{
			MessageBox.Show(string.Concat(StringTable.Get(20569), x.Message));
		}
	}

	void DmxBuilderClick(object sender, EventArgs e)
	{
		using (DmxDeviceBuilderForm dialog = new DmxDeviceBuilderForm())
		{
			dialog.ShowDialog(this);
		}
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
	/// Builds the control tree. Names and most layout come from the form's resources and are
	/// applied in the UI culture chosen in the constructor. The bottom effects pane starts
	/// collapsed, and OnStateChange and the selection handlers reveal panels later. The file
	/// browser created here is replaced whenever OnStateChange rebuilds the right-hand panel, which
	/// wires the same handlers to each new instance.
	/// </summary>
	void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
		this.mToolStripContainer = new System.Windows.Forms.ToolStripContainer();
		this.mEffectsSplitContainer = new System.Windows.Forms.SplitContainer();
		this.mMainSplitContainer = new System.Windows.Forms.SplitContainer();
		this.mPreview = new MapRenderControl();
		this.mPreviewPanel = new System.Windows.Forms.Panel();
		this.mTimePanel = new System.Windows.Forms.Panel();
		this.mShowTimeTrackbar = new System.Windows.Forms.TrackBar();
		this.mTimeLabel = new System.Windows.Forms.Label();
		this.mProjectorCombo = new System.Windows.Forms.ComboBox();
		this.mFileBrowser = new ProjectFileBrowser();
		this.mShowControlTablet = new ShowOptions();
		this.mFullScreenToolStripContainer = new System.Windows.Forms.ToolStripContainer();
		this.mDmxPanel = new DmxConfigPanel();
		this.mTtlSelector = new TtlValueSelector();
		this.mEffectsContainer = new System.Windows.Forms.ToolStripContainer();
		this.mViewPanel = new System.Windows.Forms.Panel();
		this.mAnimationEditor = new AnimationEditor();
		this.mTextEditor = new TextStyleForm();
		this.mEffectListContainer = new System.Windows.Forms.ToolStripContainer();
		this.mEffectListToolStrip = new System.Windows.Forms.ToolStrip();
		this.mMoveUpButton = new System.Windows.Forms.ToolStripButton();
		this.mMoveDownButton = new System.Windows.Forms.ToolStripButton();
		this.mRemoveEffectButton = new System.Windows.Forms.ToolStripButton();
		this.mEffectsList = new AutoSizeListView();
		this.mEffectColumn = new System.Windows.Forms.ColumnHeader();
		this.mEffectImages = new System.Windows.Forms.ImageList(this.components);
		this.mAddEffectToolStrip = new System.Windows.Forms.ToolStrip();
		this.mAddRotateButton = new System.Windows.Forms.ToolStripButton();
		this.mAddRotateToAngleButton = new System.Windows.Forms.ToolStripButton();
		this.mAddScaleTranslateButton = new System.Windows.Forms.ToolStripButton();
		this.mAddColorChangeButton = new System.Windows.Forms.ToolStripButton();
		this.mAddWavesButton = new System.Windows.Forms.ToolStripButton();
		this.mAddFadeButton = new System.Windows.Forms.ToolStripButton();
		this.mAddDrawButton = new System.Windows.Forms.ToolStripButton();
		this.mAddStrobeButton = new System.Windows.Forms.ToolStripButton();
		this.mColorPicker = new ColorPickerForm();
		this.mEditorToolStrip = new System.Windows.Forms.ToolStrip();
		this.mEditorLabel = new System.Windows.Forms.ToolStripLabel();
		this.mEffectsViewButton = new System.Windows.Forms.ToolStripButton();
		this.mColorCueButton = new System.Windows.Forms.ToolStripButton();
		this.mMainToolStrip = new System.Windows.Forms.ToolStrip();
		this.mOpenButton = new System.Windows.Forms.ToolStripButton();
		this.mSaveButton = new System.Windows.Forms.ToolStripButton();
		this.mToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.mPlayButton = new System.Windows.Forms.ToolStripButton();
		this.mPauseButton = new System.Windows.Forms.ToolStripButton();
		this.mStopButton = new System.Windows.Forms.ToolStripButton();
		this.mToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.mOutputButton = new System.Windows.Forms.ToolStripButton();
		this.mFullScreenButton = new System.Windows.Forms.ToolStripButton();
		this.mStatusStrip = new System.Windows.Forms.StatusStrip();
		this.mCurrentState = new System.Windows.Forms.ToolStripStatusLabel();
		this.mMainMenu = new System.Windows.Forms.MenuStrip();
		this.mFileMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mNewMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mNewProjectMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mNewPlaylistMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOpenMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mRecentMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mRecentPlaceholderMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mSaveMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mSavePlaylistMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mFileSeparator3 = new System.Windows.Forms.ToolStripSeparator();
		this.mCloseMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mFileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.mProjectSettingsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mSaveAsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mFileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.mPlayMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mStopMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mExitMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mEditMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mUndoMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mShowMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mMappingsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOptionsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOutputMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOptionsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.mProjectorSettingsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.ttlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.mDeviceMappingMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOptionsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.mScreenBlackOutMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mInputScreenMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mRepeatShowsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mOptionsSeparator3 = new System.Windows.Forms.ToolStripSeparator();
		this.mLanguageMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mEnglishMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mFrenchMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mGermanMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mRussianMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mToolsMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mTestIldaMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mMergeIldaMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mDmxBuilderMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mHelpMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mInfoMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mHelpSeparator = new System.Windows.Forms.ToolStripSeparator();
		this.mAboutMenu = new System.Windows.Forms.ToolStripMenuItem();
		this.mPositionTimer = new System.Windows.Forms.Timer(this.components);
		System.Windows.Forms.ToolStripSeparator exitSeparator = new System.Windows.Forms.ToolStripSeparator();
		this.mToolStripContainer.ContentPanel.SuspendLayout();
		this.mToolStripContainer.TopToolStripPanel.SuspendLayout();
		this.mToolStripContainer.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.mEffectsSplitContainer)).BeginInit();
		this.mEffectsSplitContainer.Panel1.SuspendLayout();
		this.mEffectsSplitContainer.Panel2.SuspendLayout();
		this.mEffectsSplitContainer.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.mMainSplitContainer)).BeginInit();
		this.mMainSplitContainer.Panel1.SuspendLayout();
		this.mMainSplitContainer.Panel2.SuspendLayout();
		this.mMainSplitContainer.SuspendLayout();
		this.mPreviewPanel.SuspendLayout();
		this.mTimePanel.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.mShowTimeTrackbar)).BeginInit();
		this.mFullScreenToolStripContainer.ContentPanel.SuspendLayout();
		this.mFullScreenToolStripContainer.LeftToolStripPanel.SuspendLayout();
		this.mFullScreenToolStripContainer.SuspendLayout();
		this.mEffectsContainer.ContentPanel.SuspendLayout();
		this.mEffectsContainer.TopToolStripPanel.SuspendLayout();
		this.mEffectsContainer.SuspendLayout();
		this.mViewPanel.SuspendLayout();
		this.mEffectListContainer.BottomToolStripPanel.SuspendLayout();
		this.mEffectListContainer.ContentPanel.SuspendLayout();
		this.mEffectListContainer.SuspendLayout();
		this.mEffectListToolStrip.SuspendLayout();
		this.mAddEffectToolStrip.SuspendLayout();
		this.mEditorToolStrip.SuspendLayout();
		this.mMainToolStrip.SuspendLayout();
		this.mStatusStrip.SuspendLayout();
		this.mMainMenu.SuspendLayout();
		this.SuspendLayout();
		// 
		// mToolStripContainer
		// 
		this.mToolStripContainer.BottomToolStripPanelVisible = false;
		this.mToolStripContainer.ContentPanel.Controls.Add(this.mEffectsSplitContainer);
		resources.ApplyResources(this.mToolStripContainer.ContentPanel, StringTable.Get(20892));
		resources.ApplyResources(this.mToolStripContainer, StringTable.Get(20896));
		this.mToolStripContainer.LeftToolStripPanelVisible = false;
		this.mToolStripContainer.Name = StringTable.Get(20896);
		this.mToolStripContainer.RightToolStripPanelVisible = false;
		this.mToolStripContainer.TopToolStripPanel.Controls.Add(this.mMainToolStrip);
		// 
		// mEffectsSplitContainer
		// 
		this.mEffectsSplitContainer.BackColor = System.Drawing.Color.LightSteelBlue;
		this.mEffectsSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		resources.ApplyResources(this.mEffectsSplitContainer, StringTable.Get(20953));
		this.mEffectsSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
		this.mEffectsSplitContainer.Name = StringTable.Get(20953);
		this.mEffectsSplitContainer.Panel1.BackColor = System.Drawing.Color.AliceBlue;
		this.mEffectsSplitContainer.Panel1.Controls.Add(this.mMainSplitContainer);
		this.mEffectsSplitContainer.Panel2.BackColor = System.Drawing.Color.AliceBlue;
		this.mEffectsSplitContainer.Panel2.Controls.Add(this.mShowControlTablet);
		this.mEffectsSplitContainer.Panel2.Controls.Add(this.mFullScreenToolStripContainer);
		this.mEffectsSplitContainer.Panel2Collapsed = true;
		this.mEffectsSplitContainer.SizeChanged += new System.EventHandler(this.EffectsSplitContainerSizeChanged);
		// 
		// mMainSplitContainer
		// 
		this.mMainSplitContainer.BackColor = System.Drawing.Color.LightSteelBlue;
		this.mMainSplitContainer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		resources.ApplyResources(this.mMainSplitContainer, StringTable.Get(20942));
		this.mMainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
		this.mMainSplitContainer.Name = StringTable.Get(20942);
		this.mMainSplitContainer.Panel1.BackColor = System.Drawing.Color.AliceBlue;
		this.mMainSplitContainer.Panel1.Controls.Add(this.mPreview);
		this.mMainSplitContainer.Panel1.Controls.Add(this.mPreviewPanel);
		this.mMainSplitContainer.Panel2.BackColor = System.Drawing.Color.AliceBlue;
		this.mMainSplitContainer.Panel2.Controls.Add(this.mFileBrowser);
		this.mMainSplitContainer.SizeChanged += new System.EventHandler(this.MainSplitContainerSizeChanged);
		// 
		// mPreview
		// 
		this.mPreview.LockSelection = true;
		this.mPreview.Playing = false;
		this.mPreview.ToolbarVisible = false;
		resources.ApplyResources(this.mPreview, StringTable.Get(20991));
		this.mPreview.ViewMode = 0;
		this.mPreview.Name = StringTable.Get(20991);
		this.mPreview.RouteChanged += new System.EventHandler<DeviceEventArgs>(this.PreviewRouteChanged);
		// 
		// mPreviewPanel
		// 
		this.mPreviewPanel.Controls.Add(this.mTimePanel);
		this.mPreviewPanel.Controls.Add(this.mProjectorCombo);
		resources.ApplyResources(this.mPreviewPanel, StringTable.Get(20971));
		this.mPreviewPanel.Name = StringTable.Get(20971);
		// 
		// mTimePanel
		// 
		this.mTimePanel.Controls.Add(this.mShowTimeTrackbar);
		this.mTimePanel.Controls.Add(this.mTimeLabel);
		resources.ApplyResources(this.mTimePanel, StringTable.Get(20766));
		this.mTimePanel.Name = StringTable.Get(20766);
		// 
		// mShowTimeTrackbar
		// 
		this.mShowTimeTrackbar.BackColor = System.Drawing.Color.Black;
		resources.ApplyResources(this.mShowTimeTrackbar, StringTable.Get(20744));
		this.mShowTimeTrackbar.Name = StringTable.Get(20744);
		this.mShowTimeTrackbar.TickStyle = System.Windows.Forms.TickStyle.None;
		this.mShowTimeTrackbar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ShowTimeTrackbarMouseDown);
		this.mShowTimeTrackbar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ShowTimeTrackbarMouseUp);
		// 
		// mTimeLabel
		// 
		this.mTimeLabel.BackColor = System.Drawing.Color.Black;
		resources.ApplyResources(this.mTimeLabel, StringTable.Get(20799));
		this.mTimeLabel.ForeColor = System.Drawing.Color.AliceBlue;
		this.mTimeLabel.Name = StringTable.Get(20799);
		// 
		// mProjectorCombo
		// 
		resources.ApplyResources(this.mProjectorCombo, StringTable.Get(20773));
		this.mProjectorCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		this.mProjectorCombo.FormattingEnabled = true;
		this.mProjectorCombo.Name = StringTable.Get(20773);
		this.mProjectorCombo.Sorted = true;
		this.mProjectorCombo.SelectedIndexChanged += new System.EventHandler(this.ProjectorComboSelectedIndexChanged);
		// 
		// mFileBrowser
		// 
		resources.ApplyResources(this.mFileBrowser, StringTable.Get(20674));
		this.mFileBrowser.Name = StringTable.Get(20674);
		this.mFileBrowser.RootPath = null;
		this.mFileBrowser.SelectedPath = null;
		this.mFileBrowser.FolderPicked += new System.EventHandler<PathEventArgs>(this.FileBrowserFolderPicked);
		this.mFileBrowser.RefreshRequested += new System.EventHandler(this.FileBrowserRefreshRequested);
		this.mFileBrowser.FileCopied += new System.EventHandler<FilePathEventArgs>(this.FileBrowserFileCopied);
		this.mFileBrowser.FileOpened += new System.EventHandler<FilePathEventArgs>(this.FileBrowserFileOpened);
		this.mFileBrowser.FileRemoveRequested += new System.EventHandler<FilePathEventArgs>(this.FileBrowserRemoveRequested);
		// 
		// mShowControlTablet
		// 
		this.mShowControlTablet.ShowMicPanel = true;
		resources.ApplyResources(this.mShowControlTablet, StringTable.Get(20828));
		this.mShowControlTablet.Name = StringTable.Get(20828);
		this.mShowControlTablet.Project = null;
		this.mShowControlTablet.CurrentTime = 0;
		this.mShowControlTablet.ElementSelected += new System.EventHandler<EffectsElementHost>(this.TimelineElementSelected);
		this.mShowControlTablet.RouteSelected += new System.EventHandler<DeviceEventArgs>(this.TimelineRouteSelected);
		this.mShowControlTablet.MappingsChanged += new System.EventHandler(this.TimelineMappingsChanged);
		this.mShowControlTablet.PanelResized += new System.EventHandler(this.TimelinePanelResized);
		this.mShowControlTablet.MicPanelChanged += new System.EventHandler(this.MAudioPanelCheckedChanged);
		// 
		// mFullScreenToolStripContainer
		// 
		this.mFullScreenToolStripContainer.BottomToolStripPanelVisible = false;
		this.mFullScreenToolStripContainer.ContentPanel.Controls.Add(this.mDmxPanel);
		this.mFullScreenToolStripContainer.ContentPanel.Controls.Add(this.mTtlSelector);
		this.mFullScreenToolStripContainer.ContentPanel.Controls.Add(this.mEffectsContainer);
		this.mFullScreenToolStripContainer.ContentPanel.Controls.Add(this.mColorPicker);
		resources.ApplyResources(this.mFullScreenToolStripContainer.ContentPanel, StringTable.Get(20811));
		resources.ApplyResources(this.mFullScreenToolStripContainer, StringTable.Get(21142));
		resources.ApplyResources(this.mFullScreenToolStripContainer.LeftToolStripPanel, StringTable.Get(21174));
		this.mFullScreenToolStripContainer.LeftToolStripPanel.Controls.Add(this.mEditorToolStrip);
		this.mFullScreenToolStripContainer.Name = StringTable.Get(21142);
		this.mFullScreenToolStripContainer.RightToolStripPanelVisible = false;
		this.mFullScreenToolStripContainer.TopToolStripPanelVisible = false;
		// 
		// mDmxPanel
		// 
		resources.ApplyResources(this.mDmxPanel, StringTable.Get(21195));
		this.mDmxPanel.BackColor = System.Drawing.Color.AliceBlue;
		this.mDmxPanel.Name = StringTable.Get(21195);
		// 
		// mTtlSelector
		// 
		this.mTtlSelector.BackColor = System.Drawing.Color.AliceBlue;
		resources.ApplyResources(this.mTtlSelector, StringTable.Get(21244));
		this.mTtlSelector.Name = StringTable.Get(21244);
		// 
		// mEffectsContainer
		// 
		this.mEffectsContainer.BottomToolStripPanelVisible = false;
		this.mEffectsContainer.ContentPanel.Controls.Add(this.mViewPanel);
		this.mEffectsContainer.ContentPanel.Controls.Add(this.mEffectListContainer);
		resources.ApplyResources(this.mEffectsContainer.ContentPanel, StringTable.Get(21013));
		resources.ApplyResources(this.mEffectsContainer, StringTable.Get(21054));
		this.mEffectsContainer.Name = StringTable.Get(21054);
		this.mEffectsContainer.RightToolStripPanelVisible = false;
		this.mEffectsContainer.TopToolStripPanel.Controls.Add(this.mAddEffectToolStrip);
		// 
		// mViewPanel
		// 
		this.mViewPanel.BackColor = System.Drawing.Color.AliceBlue;
		this.mViewPanel.Controls.Add(this.mAnimationEditor);
		this.mViewPanel.Controls.Add(this.mTextEditor);
		resources.ApplyResources(this.mViewPanel, StringTable.Get(21076));
		this.mViewPanel.Name = StringTable.Get(21076);
		// 
		// mAnimationEditor
		// 
		resources.ApplyResources(this.mAnimationEditor, StringTable.Get(21104));
		this.mAnimationEditor.Name = StringTable.Get(21104);
		this.mAnimationEditor.Changed += new System.EventHandler(this.EditorChanged);
		// 
		// mTextEditor
		// 
		resources.ApplyResources(this.mTextEditor, StringTable.Get(21088));
		this.mTextEditor.Name = StringTable.Get(21088);
		this.mTextEditor.Changed += new System.EventHandler(this.EditorChanged);
		// 
		// mEffectListContainer
		// 
		this.mEffectListContainer.BottomToolStripPanel.Controls.Add(this.mEffectListToolStrip);
		this.mEffectListContainer.ContentPanel.Controls.Add(this.mEffectsList);
		resources.ApplyResources(this.mEffectListContainer.ContentPanel, StringTable.Get(21398));
		resources.ApplyResources(this.mEffectListContainer, StringTable.Get(21411));
		this.mEffectListContainer.LeftToolStripPanelVisible = false;
		this.mEffectListContainer.Name = StringTable.Get(21411);
		this.mEffectListContainer.RightToolStripPanelVisible = false;
		this.mEffectListContainer.TopToolStripPanelVisible = false;
		// 
		// mEffectListToolStrip
		// 
		resources.ApplyResources(this.mEffectListToolStrip, StringTable.Get(21469));
		this.mEffectListToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.mEffectListToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mMoveUpButton,
			this.mMoveDownButton,
			this.mRemoveEffectButton});
		this.mEffectListToolStrip.Name = StringTable.Get(21469);
		this.mEffectListToolStrip.Stretch = true;
		// 
		// mMoveUpButton
		// 
		this.mMoveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mMoveUpButton, StringTable.Get(21488));
		this.mMoveUpButton.Name = StringTable.Get(21488);
		this.mMoveUpButton.Click += new System.EventHandler(this.MoveEffectUpClick);
		// 
		// mMoveDownButton
		// 
		this.mMoveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mMoveDownButton, StringTable.Get(21484));
		this.mMoveDownButton.Name = StringTable.Get(21484);
		this.mMoveDownButton.Click += new System.EventHandler(this.MoveEffectDownClick);
		// 
		// mRemoveEffectButton
		// 
		this.mRemoveEffectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mRemoveEffectButton, StringTable.Get(21262));
		this.mRemoveEffectButton.Name = StringTable.Get(21262);
		this.mRemoveEffectButton.Click += new System.EventHandler(this.RemoveEffectClick);
		// 
		// mEffectsList
		// 
		this.mEffectsList.BackColor = System.Drawing.Color.White;
		this.mEffectsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.mEffectColumn});
		resources.ApplyResources(this.mEffectsList, StringTable.Get(21290));
		this.mEffectsList.FullRowSelect = true;
		this.mEffectsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.mEffectsList.HideSelection = false;
		this.mEffectsList.MultiSelect = false;
		this.mEffectsList.Name = StringTable.Get(21290);
		this.mEffectsList.SmallImageList = this.mEffectImages;
		this.mEffectsList.UseCompatibleStateImageBehavior = false;
		this.mEffectsList.View = System.Windows.Forms.View.Details;
		this.mEffectsList.SelectedIndexChanged += new System.EventHandler(this.EffectsListSelectedIndexChanged);
		// 
		// mEffectColumn
		// 
		resources.ApplyResources(this.mEffectColumn, StringTable.Get(21342));
		// 
		// mEffectImages
		// 
		this.mEffectImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Get(21367))));
		this.mEffectImages.TransparentColor = System.Drawing.Color.Transparent;
		this.mEffectImages.Images.SetKeyName(0, StringTable.Get(21650));
		this.mEffectImages.Images.SetKeyName(1, StringTable.Get(21635));
		this.mEffectImages.Images.SetKeyName(2, StringTable.Get(21640));
		this.mEffectImages.Images.SetKeyName(3, StringTable.Get(21686));
		this.mEffectImages.Images.SetKeyName(4, StringTable.Get(21667));
		this.mEffectImages.Images.SetKeyName(5, StringTable.Get(21678));
		this.mEffectImages.Images.SetKeyName(6, StringTable.Get(21717));
		this.mEffectImages.Images.SetKeyName(7, StringTable.Get(21697));
		this.mEffectImages.Images.SetKeyName(8, StringTable.Get(21747));
		this.mEffectImages.Images.SetKeyName(9, StringTable.Get(21757));
		// 
		// mAddEffectToolStrip
		// 
		resources.ApplyResources(this.mAddEffectToolStrip, StringTable.Get(21732));
		this.mAddEffectToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.mAddEffectToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mAddRotateButton,
			this.mAddRotateToAngleButton,
			this.mAddScaleTranslateButton,
			this.mAddColorChangeButton,
			this.mAddWavesButton,
			this.mAddFadeButton,
			this.mAddDrawButton,
			this.mAddStrobeButton});
		this.mAddEffectToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
		this.mAddEffectToolStrip.Name = StringTable.Get(21732);
		this.mAddEffectToolStrip.Stretch = true;
		// 
		// mAddRotateButton
		// 
		resources.ApplyResources(this.mAddRotateButton, StringTable.Get(21531));
		this.mAddRotateButton.Name = StringTable.Get(21531);
		this.mAddRotateButton.Click += new System.EventHandler(this.AddRotateClick);
		// 
		// mAddRotateToAngleButton
		// 
		resources.ApplyResources(this.mAddRotateToAngleButton, StringTable.Get(21513));
		this.mAddRotateToAngleButton.Name = StringTable.Get(21513);
		this.mAddRotateToAngleButton.Click += new System.EventHandler(this.AddRotateToAngleClick);
		// 
		// mAddScaleTranslateButton
		// 
		resources.ApplyResources(this.mAddScaleTranslateButton, StringTable.Get(21538));
		this.mAddScaleTranslateButton.Name = StringTable.Get(21538);
		this.mAddScaleTranslateButton.Click += new System.EventHandler(this.AddScaleTranslateClick);
		// 
		// mAddColorChangeButton
		// 
		resources.ApplyResources(this.mAddColorChangeButton, StringTable.Get(21589));
		this.mAddColorChangeButton.Name = StringTable.Get(21589);
		this.mAddColorChangeButton.Click += new System.EventHandler(this.AddColorChangeClick);
		// 
		// mAddWavesButton
		// 
		resources.ApplyResources(this.mAddWavesButton, StringTable.Get(21576));
		this.mAddWavesButton.Name = StringTable.Get(21576);
		this.mAddWavesButton.Click += new System.EventHandler(this.AddWavesClick);
		// 
		// mAddFadeButton
		// 
		resources.ApplyResources(this.mAddFadeButton, StringTable.Get(21630));
		this.mAddFadeButton.Name = StringTable.Get(21630);
		this.mAddFadeButton.Click += new System.EventHandler(this.AddFadeClick);
		// 
		// mAddDrawButton
		// 
		this.mAddDrawButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mAddDrawButton, StringTable.Get(21608));
		this.mAddDrawButton.Name = StringTable.Get(21608);
		this.mAddDrawButton.Click += new System.EventHandler(this.AddDrawClick);
		// 
		// mAddStrobeButton
		// 
		this.mAddStrobeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.mAddStrobeButton.Image = Spaghetti.Properties.Resources.Bitmap19;
		resources.ApplyResources(this.mAddStrobeButton, StringTable.Get(21914));
		this.mAddStrobeButton.Name = StringTable.Get(21914);
		this.mAddStrobeButton.Click += new System.EventHandler(this.AddStrobeClick);
		// 
		// mColorPicker
		// 
		this.mColorPicker.BackColor = System.Drawing.Color.AliceBlue;
		resources.ApplyResources(this.mColorPicker, StringTable.Get(21898));
		this.mColorPicker.Name = StringTable.Get(21898);
		this.mColorPicker.Started += new System.EventHandler(this.ColorPickerStarted);
		this.mColorPicker.Stopped += new System.EventHandler(this.ColorPickerStopped);
		this.mColorPicker.ColorChanged += new System.EventHandler<ColorChangedEventArgs>(this.ColorPickerColorChanged);
		((BaseForm)this.mColorPicker).Changed += new System.EventHandler(this.EditorChanged);
		// 
		// mEditorToolStrip
		// 
		resources.ApplyResources(this.mEditorToolStrip, StringTable.Get(21923));
		this.mEditorToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.mEditorToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mEditorLabel,
			this.mEffectsViewButton,
			this.mColorCueButton});
		this.mEditorToolStrip.Name = StringTable.Get(21923);
		this.mEditorToolStrip.Stretch = true;
		// 
		// mEditorLabel
		// 
		resources.ApplyResources(this.mEditorLabel, StringTable.Get(28002));
		this.mEditorLabel.Name = StringTable.Get(28002);
		// 
		// mEffectsViewButton
		// 
		this.mEffectsViewButton.Checked = true;
		this.mEffectsViewButton.CheckState = System.Windows.Forms.CheckState.Checked;
		resources.ApplyResources(this.mEffectsViewButton, StringTable.Get(21955));
		this.mEffectsViewButton.Name = StringTable.Get(21955);
		this.mEffectsViewButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
		this.mEffectsViewButton.Click += new System.EventHandler(this.EditorViewButtonClick);
		// 
		// mColorCueButton
		// 
		resources.ApplyResources(this.mColorCueButton, StringTable.Get(22004));
		this.mColorCueButton.Name = StringTable.Get(22004);
		this.mColorCueButton.Click += new System.EventHandler(this.EditorViewButtonClick);
		// 
		// mMainToolStrip
		// 
		this.mMainToolStrip.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(this.mMainToolStrip, StringTable.Get(21992));
		this.mMainToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
		this.mMainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mOpenButton,
			this.mSaveButton,
			this.mToolStripSeparator1,
			this.mPlayButton,
			this.mPauseButton,
			this.mStopButton,
			this.mToolStripSeparator2,
			this.mOutputButton,
			this.mFullScreenButton});
		this.mMainToolStrip.Name = StringTable.Get(21992);
		this.mMainToolStrip.Stretch = true;
		// 
		// mOpenButton
		// 
		this.mOpenButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mOpenButton, StringTable.Get(21786));
		this.mOpenButton.Name = StringTable.Get(21786);
		this.mOpenButton.Click += new System.EventHandler(this.OpenMenuClick);
		// 
		// mSaveButton
		// 
		this.mSaveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mSaveButton, StringTable.Get(21767));
		this.mSaveButton.Name = StringTable.Get(21767);
		this.mSaveButton.Click += new System.EventHandler(this.SaveMenuClick);
		// 
		// mToolStripSeparator1
		// 
		this.mToolStripSeparator1.Name = StringTable.Get(21813);
		resources.ApplyResources(this.mToolStripSeparator1, StringTable.Get(21813));
		// 
		// mPlayButton
		// 
		this.mPlayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mPlayButton, StringTable.Get(21801));
		this.mPlayButton.Name = StringTable.Get(21801);
		this.mPlayButton.Click += new System.EventHandler(this.PlayClick);
		// 
		// mPauseButton
		// 
		this.mPauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mPauseButton, StringTable.Get(21846));
		this.mPauseButton.Image = Spaghetti.Properties.Resources.Bitmap23;
		this.mPauseButton.Name = StringTable.Get(21846);
		this.mPauseButton.Click += new System.EventHandler(this.PauseClick);
		// 
		// mStopButton
		// 
		this.mStopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		resources.ApplyResources(this.mStopButton, StringTable.Get(21826));
		this.mStopButton.Name = StringTable.Get(21826);
		this.mStopButton.Click += new System.EventHandler(this.StopClick);
		// 
		// mToolStripSeparator2
		// 
		this.mToolStripSeparator2.Name = StringTable.Get(28392);
		resources.ApplyResources(this.mToolStripSeparator2, StringTable.Get(28392));
		// 
		// mOutputButton
		// 
		this.mOutputButton.Image = Spaghetti.Properties.Resources.Bitmap15;
		resources.ApplyResources(this.mOutputButton, StringTable.Get(21875));
		this.mOutputButton.Name = StringTable.Get(21875);
		this.mOutputButton.Click += new System.EventHandler(this.OutputClick);
		// 
		// mFullScreenButton
		// 
		this.mFullScreenButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
		this.mFullScreenButton.Image = Spaghetti.Properties.Resources.Bitmap03;
		resources.ApplyResources(this.mFullScreenButton, StringTable.Get(21857));
		this.mFullScreenButton.Name = StringTable.Get(21857);
		this.mFullScreenButton.Click += new System.EventHandler(this.FullScreenClick);
		// 
		// exitSeparator
		// 
		exitSeparator.Name = StringTable.Get(22162);
		resources.ApplyResources(exitSeparator, StringTable.Get(22162));
		// 
		// mStatusStrip
		// 
		resources.ApplyResources(this.mStatusStrip, StringTable.Get(22145));
		this.mStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mCurrentState});
		this.mStatusStrip.Name = StringTable.Get(22145);
		// 
		// mCurrentState
		// 
		this.mCurrentState.Name = StringTable.Get(22157);
		resources.ApplyResources(this.mCurrentState, StringTable.Get(22157));
		// 
		// mMainMenu
		// 
		this.mMainMenu.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(this.mMainMenu, StringTable.Get(22176));
		this.mMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mFileMenu,
			this.mEditMenu,
			this.mShowMenu,
			this.mOptionsMenu,
			this.mToolsMenu,
			this.mHelpMenu});
		this.mMainMenu.Name = StringTable.Get(22176);
		// 
		// mFileMenu
		// 
		this.mFileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mNewMenu,
			this.mOpenMenu,
			this.mRecentMenu,
			this.mSaveMenu,
			this.mSavePlaylistMenu,
			this.mFileSeparator3,
			this.mCloseMenu,
			this.mFileSeparator2,
			this.mProjectSettingsMenu,
			this.mSaveAsMenu,
			this.mFileSeparator1,
			this.mPlayMenu,
			this.mStopMenu,
			exitSeparator,
			this.mExitMenu});
		this.mFileMenu.ForeColor = System.Drawing.SystemColors.ControlText;
		this.mFileMenu.Name = StringTable.Get(27638);
		resources.ApplyResources(this.mFileMenu, StringTable.Get(27638));
		// 
		// mNewMenu
		// 
		this.mNewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mNewProjectMenu,
			this.mNewPlaylistMenu});
		resources.ApplyResources(this.mNewMenu, StringTable.Get(22191));
		this.mNewMenu.Name = StringTable.Get(22191);
		// 
		// mNewProjectMenu
		// 
		this.mNewProjectMenu.Name = StringTable.Get(22235);
		resources.ApplyResources(this.mNewProjectMenu, StringTable.Get(22235));
		this.mNewProjectMenu.Click += new System.EventHandler(this.NewProjectMenu);
		// 
		// mNewPlaylistMenu
		// 
		this.mNewPlaylistMenu.Name = StringTable.Get(22216);
		resources.ApplyResources(this.mNewPlaylistMenu, StringTable.Get(22216));
		this.mNewPlaylistMenu.Click += new System.EventHandler(this.NewPlaylistMenu);
		// 
		// mOpenMenu
		// 
		resources.ApplyResources(this.mOpenMenu, StringTable.Get(22268));
		this.mOpenMenu.Name = StringTable.Get(22268);
		this.mOpenMenu.Click += new System.EventHandler(this.OpenMenuClick);
		// 
		// mRecentMenu
		// 
		this.mRecentMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mRecentPlaceholderMenu});
		this.mRecentMenu.Name = StringTable.Get(22255);
		resources.ApplyResources(this.mRecentMenu, StringTable.Get(22255));
		this.mRecentMenu.DropDownOpening += new System.EventHandler(this.RecentMenuOpening);
		// 
		// mRecentPlaceholderMenu
		// 
		this.mRecentPlaceholderMenu.Name = StringTable.Get(22016);
		resources.ApplyResources(this.mRecentPlaceholderMenu, StringTable.Get(22016));
		// 
		// mSaveMenu
		// 
		resources.ApplyResources(this.mSaveMenu, StringTable.Get(22069));
		this.mSaveMenu.Name = StringTable.Get(22069);
		this.mSaveMenu.Click += new System.EventHandler(this.SaveMenuClick);
		// 
		// mSavePlaylistMenu
		// 
		resources.ApplyResources(this.mSavePlaylistMenu, StringTable.Get(22057));
		this.mSavePlaylistMenu.Name = StringTable.Get(22057);
		this.mSavePlaylistMenu.Click += new System.EventHandler(this.SavePlaylistMenuClick);
		// 
		// mFileSeparator3
		// 
		this.mFileSeparator3.Name = StringTable.Get(22108);
		resources.ApplyResources(this.mFileSeparator3, StringTable.Get(22108));
		// 
		// mCloseMenu
		// 
		resources.ApplyResources(this.mCloseMenu, StringTable.Get(22129));
		this.mCloseMenu.Name = StringTable.Get(22129);
		this.mCloseMenu.Click += new System.EventHandler(this.CloseMenuClick);
		// 
		// mFileSeparator2
		// 
		this.mFileSeparator2.Name = StringTable.Get(22115);
		resources.ApplyResources(this.mFileSeparator2, StringTable.Get(22115));
		// 
		// mProjectSettingsMenu
		// 
		resources.ApplyResources(this.mProjectSettingsMenu, StringTable.Get(22422));
		this.mProjectSettingsMenu.Name = StringTable.Get(22422);
		this.mProjectSettingsMenu.Click += new System.EventHandler(this.ProjectSettingsClick);
		// 
		// mSaveAsMenu
		// 
		resources.ApplyResources(this.mSaveAsMenu, StringTable.Get(22414));
		this.mSaveAsMenu.Name = StringTable.Get(22414);
		this.mSaveAsMenu.Click += new System.EventHandler(this.MSaveAsMenuClick);
		// 
		// mFileSeparator1
		// 
		this.mFileSeparator1.Name = StringTable.Get(22435);
		resources.ApplyResources(this.mFileSeparator1, StringTable.Get(22435));
		// 
		// mPlayMenu
		// 
		resources.ApplyResources(this.mPlayMenu, StringTable.Get(22482));
		this.mPlayMenu.Name = StringTable.Get(22482);
		this.mPlayMenu.Click += new System.EventHandler(this.PlayClick);
		// 
		// mStopMenu
		// 
		resources.ApplyResources(this.mStopMenu, StringTable.Get(22465));
		this.mStopMenu.Name = StringTable.Get(22465);
		this.mStopMenu.Click += new System.EventHandler(this.StopClick);
		// 
		// mExitMenu
		// 
		this.mExitMenu.Name = StringTable.Get(22512);
		resources.ApplyResources(this.mExitMenu, StringTable.Get(22512));
		this.mExitMenu.Click += new System.EventHandler(this.ExitMenuClick);
		// 
		// mEditMenu
		// 
		this.mEditMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mUndoMenu});
		this.mEditMenu.Name = StringTable.Get(22506);
		resources.ApplyResources(this.mEditMenu, StringTable.Get(22506));
		this.mEditMenu.DropDownOpening += new System.EventHandler(this.MEditMenuDropDownOpening);
		// 
		// mUndoMenu
		// 
		this.mUndoMenu.Name = StringTable.Get(22293);
		resources.ApplyResources(this.mUndoMenu, StringTable.Get(22293));
		this.mUndoMenu.Click += new System.EventHandler(this.UndoMenuClick);
		// 
		// mShowMenu
		// 
		this.mShowMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mMappingsMenu});
		this.mShowMenu.Name = StringTable.Get(22276);
		resources.ApplyResources(this.mShowMenu, StringTable.Get(22276));
		// 
		// mMappingsMenu
		// 
		this.mMappingsMenu.Name = StringTable.Get(22324);
		resources.ApplyResources(this.mMappingsMenu, StringTable.Get(22324));
		this.mMappingsMenu.Click += new System.EventHandler(this.MappingsMenuClick);
		// 
		// mOptionsMenu
		// 
		this.mOptionsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mOutputMenu,
			this.mOptionsSeparator1,
			this.mProjectorSettingsMenu,
			this.ttlToolStripMenuItem,
			this.mDeviceMappingMenu,
			this.mOptionsSeparator2,
			this.mScreenBlackOutMenu,
			this.mInputScreenMenu,
			this.mRepeatShowsMenu,
			this.mOptionsSeparator3,
			this.mLanguageMenu});
		this.mOptionsMenu.Name = StringTable.Get(22317);
		resources.ApplyResources(this.mOptionsMenu, StringTable.Get(22317));
		// 
		// mOutputMenu
		// 
		this.mOutputMenu.Name = StringTable.Get(22347);
		resources.ApplyResources(this.mOutputMenu, StringTable.Get(22347));
		this.mOutputMenu.Click += new System.EventHandler(this.OutputClick);
		// 
		// mOptionsSeparator1
		// 
		this.mOptionsSeparator1.Name = StringTable.Get(27830);
		resources.ApplyResources(this.mOptionsSeparator1, StringTable.Get(27830));
		// 
		// mProjectorSettingsMenu
		// 
		this.mProjectorSettingsMenu.Name = StringTable.Get(22399);
		resources.ApplyResources(this.mProjectorSettingsMenu, StringTable.Get(22399));
		this.mProjectorSettingsMenu.Click += new System.EventHandler(this.ProjectorSettingsMenuClick);
		// 
		// ttlToolStripMenuItem
		// 
		this.ttlToolStripMenuItem.Name = StringTable.Get(10397);
		resources.ApplyResources(this.ttlToolStripMenuItem, StringTable.Get(10397));
		this.ttlToolStripMenuItem.Click += new System.EventHandler(this.TtlMenuClick);
		// 
		// mDeviceMappingMenu
		// 
		this.mDeviceMappingMenu.Name = StringTable.Get(10427);
		resources.ApplyResources(this.mDeviceMappingMenu, StringTable.Get(10427));
		this.mDeviceMappingMenu.Click += new System.EventHandler(this.ProjectorConfigurationClick);
		// 
		// mOptionsSeparator2
		// 
		this.mOptionsSeparator2.Name = StringTable.Get(27849);
		resources.ApplyResources(this.mOptionsSeparator2, StringTable.Get(27849));
		// 
		// mScreenBlackOutMenu
		// 
		this.mScreenBlackOutMenu.CheckOnClick = true;
		this.mScreenBlackOutMenu.Name = StringTable.Get(10415);
		resources.ApplyResources(this.mScreenBlackOutMenu, StringTable.Get(10415));
		this.mScreenBlackOutMenu.Click += new System.EventHandler(this.ScreenBlackOutMenuClick);
		// 
		// mInputScreenMenu
		// 
		this.mInputScreenMenu.Name = StringTable.Get(10432);
		resources.ApplyResources(this.mInputScreenMenu, StringTable.Get(10432));
		// 
		// mRepeatShowsMenu
		// 
		this.mRepeatShowsMenu.CheckOnClick = true;
		this.mRepeatShowsMenu.Name = StringTable.Get(10484);
		resources.ApplyResources(this.mRepeatShowsMenu, StringTable.Get(10484));
		this.mRepeatShowsMenu.Click += new System.EventHandler(this.RepeatShowsClick);
		// 
		// mOptionsSeparator3
		// 
		this.mOptionsSeparator3.Name = StringTable.Get(10263);
		resources.ApplyResources(this.mOptionsSeparator3, StringTable.Get(10263));
		// 
		// mLanguageMenu
		// 
		this.mLanguageMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mEnglishMenu,
			this.mFrenchMenu,
			this.mGermanMenu,
			this.mRussianMenu});
		this.mLanguageMenu.Name = StringTable.Get(10244);
		resources.ApplyResources(this.mLanguageMenu, StringTable.Get(10244));
		// 
		// mEnglishMenu
		// 
		this.mEnglishMenu.CheckOnClick = true;
		this.mEnglishMenu.Name = StringTable.Get(10274);
		resources.ApplyResources(this.mEnglishMenu, StringTable.Get(10274));
		this.mEnglishMenu.Click += new System.EventHandler(this.LanguageMenuClick);
		// 
		// mFrenchMenu
		// 
		this.mFrenchMenu.CheckOnClick = true;
		this.mFrenchMenu.Name = StringTable.Get(10322);
		resources.ApplyResources(this.mFrenchMenu, StringTable.Get(10322));
		this.mFrenchMenu.Click += new System.EventHandler(this.LanguageMenuClick);
		// 
		// mGermanMenu
		// 
		this.mGermanMenu.CheckOnClick = true;
		this.mGermanMenu.Name = StringTable.Get(10307);
		resources.ApplyResources(this.mGermanMenu, StringTable.Get(10307));
		this.mGermanMenu.Click += new System.EventHandler(this.LanguageMenuClick);
		// 
		// mRussianMenu
		// 
		this.mRussianMenu.CheckOnClick = true;
		this.mRussianMenu.Name = StringTable.Get(10316);
		resources.ApplyResources(this.mRussianMenu, StringTable.Get(10316));
		this.mRussianMenu.Click += new System.EventHandler(this.LanguageMenuClick);
		// 
		// mToolsMenu
		// 
		this.mToolsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mTestIldaMenu,
			this.mMergeIldaMenu,
			this.mDmxBuilderMenu});
		this.mToolsMenu.Name = StringTable.Get(10364);
		resources.ApplyResources(this.mToolsMenu, StringTable.Get(10364));
		// 
		// mTestIldaMenu
		// 
		this.mTestIldaMenu.Name = StringTable.Get(10645);
		resources.ApplyResources(this.mTestIldaMenu, StringTable.Get(10645));
		this.mTestIldaMenu.Click += new System.EventHandler(this.TestIldaMenuClick);
		// 
		// mMergeIldaMenu
		// 
		this.mMergeIldaMenu.Name = StringTable.Get(10678);
		resources.ApplyResources(this.mMergeIldaMenu, StringTable.Get(10678));
		this.mMergeIldaMenu.Click += new System.EventHandler(this.MergeIldaFilesClick);
		// 
		// mDmxBuilderMenu
		// 
		this.mDmxBuilderMenu.Name = StringTable.Get(10671);
		resources.ApplyResources(this.mDmxBuilderMenu, StringTable.Get(10671));
		this.mDmxBuilderMenu.Click += new System.EventHandler(this.DmxBuilderClick);
		// 
		// mHelpMenu
		// 
		this.mHelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.mInfoMenu,
			this.mHelpSeparator,
			this.mAboutMenu});
		this.mHelpMenu.Name = StringTable.Get(10695);
		resources.ApplyResources(this.mHelpMenu, StringTable.Get(10695));
		// 
		// mInfoMenu
		// 
		this.mInfoMenu.Name = StringTable.Get(10745);
		resources.ApplyResources(this.mInfoMenu, StringTable.Get(10745));
		this.mInfoMenu.Click += new System.EventHandler(this.InfoMenuClick);
		// 
		// mHelpSeparator
		// 
		this.mHelpSeparator.Name = StringTable.Get(10512);
		resources.ApplyResources(this.mHelpSeparator, StringTable.Get(10512));
		// 
		// mAboutMenu
		// 
		this.mAboutMenu.Name = StringTable.Get(10507);
		resources.ApplyResources(this.mAboutMenu, StringTable.Get(10507));
		this.mAboutMenu.Click += new System.EventHandler(this.AboutMenuClick);
		// 
		// mPositionTimer
		// 
		this.mPositionTimer.Interval = 33;
		this.mPositionTimer.Tick += new System.EventHandler(this.PositionTimerTick);
		// 
		// MainForm
		// 
		resources.ApplyResources(this, StringTable.Get(26744));
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.AliceBlue;
		this.Controls.Add(this.mToolStripContainer);
		this.Controls.Add(this.mStatusStrip);
		this.Controls.Add(this.mMainMenu);
		this.MainMenuStrip = this.mMainMenu;
		this.Name = StringTable.Get(10556);
		this.mToolStripContainer.ContentPanel.ResumeLayout(false);
		this.mToolStripContainer.TopToolStripPanel.ResumeLayout(false);
		this.mToolStripContainer.TopToolStripPanel.PerformLayout();
		this.mToolStripContainer.ResumeLayout(false);
		this.mToolStripContainer.PerformLayout();
		this.mEffectsSplitContainer.Panel1.ResumeLayout(false);
		this.mEffectsSplitContainer.Panel2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.mEffectsSplitContainer)).EndInit();
		this.mEffectsSplitContainer.ResumeLayout(false);
		this.mMainSplitContainer.Panel1.ResumeLayout(false);
		this.mMainSplitContainer.Panel2.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.mMainSplitContainer)).EndInit();
		this.mMainSplitContainer.ResumeLayout(false);
		this.mPreviewPanel.ResumeLayout(false);
		this.mTimePanel.ResumeLayout(false);
		this.mTimePanel.PerformLayout();
		((System.ComponentModel.ISupportInitialize)(this.mShowTimeTrackbar)).EndInit();
		this.mFullScreenToolStripContainer.ContentPanel.ResumeLayout(false);
		this.mFullScreenToolStripContainer.LeftToolStripPanel.ResumeLayout(false);
		this.mFullScreenToolStripContainer.LeftToolStripPanel.PerformLayout();
		this.mFullScreenToolStripContainer.ResumeLayout(false);
		this.mFullScreenToolStripContainer.PerformLayout();
		this.mEffectsContainer.ContentPanel.ResumeLayout(false);
		this.mEffectsContainer.TopToolStripPanel.ResumeLayout(false);
		this.mEffectsContainer.TopToolStripPanel.PerformLayout();
		this.mEffectsContainer.ResumeLayout(false);
		this.mEffectsContainer.PerformLayout();
		this.mViewPanel.ResumeLayout(false);
		this.mEffectListContainer.BottomToolStripPanel.ResumeLayout(false);
		this.mEffectListContainer.BottomToolStripPanel.PerformLayout();
		this.mEffectListContainer.ContentPanel.ResumeLayout(false);
		this.mEffectListContainer.ResumeLayout(false);
		this.mEffectListContainer.PerformLayout();
		this.mEffectListToolStrip.ResumeLayout(false);
		this.mEffectListToolStrip.PerformLayout();
		this.mAddEffectToolStrip.ResumeLayout(false);
		this.mAddEffectToolStrip.PerformLayout();
		this.mEditorToolStrip.ResumeLayout(false);
		this.mEditorToolStrip.PerformLayout();
		this.mMainToolStrip.ResumeLayout(false);
		this.mMainToolStrip.PerformLayout();
		this.mStatusStrip.ResumeLayout(false);
		this.mStatusStrip.PerformLayout();
		this.mMainMenu.ResumeLayout(false);
		this.mMainMenu.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// Values 0 to 6 and 8 to 10 are modes that are stored in mState. Play, Pause and Stop are
	/// requests that OnStateChange resolves to one of those modes and never stores.
	/// </summary>
	enum PlaybackMode
	{
		None = 0,
		ProjectEditing = 1,
		ShowEditing = 2,
		PlaylistEditing = 3,
		ProjectPlaying = 4,
		ShowPlaying = 5,
		PlaylistPlaying = 6,
		Play = 7,
		ProjectPaused = 8,
		ShowPaused = 9,
		PlaylistPaused = 10,
		Pause = 11,
		Stop = 12,
	}
}
