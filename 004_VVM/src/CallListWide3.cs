/*
 * The app's main voicemail form. On load it logs the user in, then fetches the voicemail list from
 * the service, or from the local file during a call or with the radio off. It starts background
 * downloads of the audio and shows the list beside a detail panel whose layout follows the display
 * orientation. Phone-state, SMS, player, menu and download events all arrive at handlers that
 * replace vmItems, rebind the list through SetVoiceMailList, SetInfoPanel and VoiceMailReCount,
 * and rebuild the menu. The myUIStatus flags coordinate the Activated refresh with pending
 * deletes, refreshes, contact dialogs and error dialogs. Marking a message read is saved on a pool
 * thread and comes back to the form through Invoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.IO;
using Thread = System.Threading.Thread;
using Mitevio.Mobile.MMS;
using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Forms;
using Dalradex.WindowsMobile.Notification;
using VVM.Exceptions;
using VVM.Controls;
using VVM.Properties;


namespace VVM
{
  /// <summary>
  /// Top-level form that owns the list, the two detail controls and every subscription wired in the
  /// constructor; disposing it ends the whole process.
  /// </summary>
  public class CallListWide3 : Form
  {
    /// <summary>
    /// Created in the constructor and disposed in CallListWide3_Disposed; each intercepted
    /// message's body is handed to the bubble generator.
    /// </summary>
    MessageInterceptor smsIntercept;
    /// <summary>
    /// True when the form was started from an SMS notification. The first BubbleLoad event clears
    /// it and shows only a notice bubble instead of touching the list.
    /// </summary>
    bool loadedBySms = false;
    /// <summary>
    /// All playback goes through this controller, taken from DebugState at field initialisation;
    /// its events drive the Play/Pause menu and the progress bars.
    /// </summary>
    private IPlayerController _playercontroller = DebugState.Player;
    /// <summary>
    /// Built in the constructor with this form. GetFiles downloads audio in the background and
    /// reports progress through MessageDownloadStatus.
    /// </summary>
    private MessageFileManager fileManager = null;
    /// <summary>
    /// Shared compose collection; the reply, forward and compose handlers fill it before opening
    /// their dialog.
    /// </summary>
    private ComposeCollection cc = ComposeCollection.getCollection();

    //  Bubble closed event delegate
    public delegate void SaveMessageCallbackDelegate(int id);

    //UI Feature Bubble Properties
    private static BubbleLoadGenerator _bubbleloadgenerator = null;

    //UI Status Tracker
    private MainUIStatus myUIStatus;

    /// <summary>
    /// Null until the first load succeeds, and replaced as a whole on each reload from the service.
    /// IsDirty true means the shown list must be reloaded at the next chance: activation, call end
    /// or SMS.
    /// </summary>
    public VoiceMailCollection vmItems;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lblTitleBar;
    private System.Windows.Forms.Splitter splTop;
    private System.Windows.Forms.Panel pnlList;
    private System.Windows.Forms.Panel pnlInfo;
    private VVM.Controls.CallInfoList ctlCallInfoList;
    private VVM.Controls.CallInfoWide ctlCallInfoWide;
    private VoiceMailListView3 voiceMailList;
    private System.Windows.Forms.MainMenu mainMenu;

    /// <summary>
    /// Ordinary start, not triggered by an SMS notification.
    /// </summary>
    public CallListWide3()
        : this(false)
    {
    }

    /// <summary>
    /// Order matters: the controls must exist (InitializeComponent) before their events are wired,
    /// and the menu builder's menu replaces the designer's mainMenu at the very end.
    /// </summary>
    public CallListWide3(bool LoadedBySms)
    {
      SplashManager.Show(this);
      // Created before InitializeComponent because it only needs the form reference, and its event
      // is subscribed further down.
      fileManager = new MessageFileManager(this);
      loadedBySms = LoadedBySms;
      
      InitializeComponent();

      // Every SMS matching this filter is passed to SmsIntercept_MessageReceived.
      smsIntercept = SmsUtil.RegisterInterceptor("Dalradex VVM", "//VWM");
      smsIntercept.MessageReceived += new MessageInterceptorEventHandler(SmsIntercept_MessageReceived);

      _bubbleloadgenerator =  new BubbleLoadGenerator();
      _bubbleloadgenerator.MyBubbleEvent += new BubbleLoadEventHandler(BubbleLoad_EventHandler);
      
      // Both MD5 builders are prepared before any SMS can arrive, since the bubble handler and
      // VoiceMailReCount write the MD5 list.
      SmsUtil.InitSMSMD5StringBuilder();
      SmsUtil.InitVMMD5StringBuilder();

      //UI Status Tracker Instantiation
      myUIStatus = new MainUIStatus(false, false, false, false);

      // Load does the login and first fetch; Activated and Deactivate keep myUIStatus.isActive in
      // step with the foreground.
      this.Activated += new EventHandler(this.CallListWide3_Activated);
      this.Deactivate += new EventHandler(this.CallListWide3_Deactivate);
      this.Disposed += new EventHandler(this.CallListWide3_Disposed);
      this.Load += new EventHandler(this.CallListWide3_Load);
      this.Resize += new EventHandler(this.CallListWide_Resize);

      //when use tap & hold menu from voiceMailList, the KeyDown event is handled
      this.voiceMailList.KeyDown += new KeyEventHandler(this.voiceMailList_KeyDown);
      // Every selection change stops playback and points the player at the new item's file.
      this.voiceMailList.SelectedIndexChanged += new EventHandler(this.voiceMailList_SelectedIndexChanged);

      // Phone-state events pause playback and decide when a dirty list may be reloaded.
      State.FlightModeChanged += new EventHandler<EventArgs>(State_FlightModeChanged);
      State.PhoneCallEnded += new EventHandler<EventArgs>(State_PhoneCallEnded);
      State.PhoneIncomingCall += new EventHandler<EventArgs>(State_PhoneIncomingCall);
      State.PhoneCallStarted += new EventHandler<EventArgs>(State_PhoneCallStarted);
      State.BluetoothChanged += new EventHandler<EventArgs>(State_BluetoothChanged);

      // Download progress updates each item's DownloadStatus and refreshes the detail panel when
      // it concerns the selected item.
      fileManager.MessageDownloadStatus += new EventHandler<MessageFileEventArgs>(fileManager_MessageStatusChange);

      // Menu commands arrive as static MenuBuilder events rather than menu item clicks.
      MenuBuilder.AddContact += new EventHandler<EventArgs>(MenuBuilder_AddContact);
      MenuBuilder.Archive += new EventHandler<EventArgs>(MenuBuilder_Archive);
      MenuBuilder.Callback += new EventHandler<EventArgs>(MenuBuilder_Callback);
      MenuBuilder.CallVoicemail += new EventHandler<EventArgs>(MenuBuilder_CallVoicemail);
      MenuBuilder.Delete += new EventHandler<EventArgs>(MenuBuilder_Delete);
      MenuBuilder.DeleteAll += new EventHandler<EventArgs>(MenuBuilder_DeleteAll);
      MenuBuilder.Logout += new EventHandler<EventArgs>(MenuBuilder_Logout);
      MenuBuilder.Pause += new EventHandler<EventArgs>(MenuBuilder_Pause);
      MenuBuilder.Play += new EventHandler<EventArgs>(MenuBuilder_Play);
      MenuBuilder.Refresh += new EventHandler<EventArgs>(MenuBuilder_Refresh);
      MenuBuilder.ReplySms += new EventHandler<EventArgs>(MenuBuilder_ReplySms);
      MenuBuilder.ForwardMms += new EventHandler<EventArgs>(MenuBuilder_ForwardMms);
      MenuBuilder.ForwardVm += new EventHandler<EventArgs>(MenuBuilder_ForwardVm);
      MenuBuilder.ViewContact += new EventHandler<EventArgs>(MenuBuilder_ViewContact);
      MenuBuilder.Compose += new EventHandler<EventArgs>(MenuBuilder_Compose);
      MenuBuilder.Help += new EventHandler<EventArgs>(MenuBuilder_Help);
      MenuBuilder.Upgrade += new EventHandler<EventArgs>(MenuBuilder_Upgrade);
      MenuBuilder.AudioSwitch += new EventHandler<AudioEventArgs>(MenuBuilder_AudioSwitch);
      MenuBuilder.ReplyVm += new EventHandler<EventArgs>(MenuBuilder_ReplyVm);
      MenuBuilder.Sort += new EventHandler<SortEventArgs>(MenuBuilder_Sort);

      // Player state changes rebuild the menu so it offers the opposite action, and Tick moves the
      // progress bars.
      _playercontroller.Played += new EventHandler<EventArgs>(_playercontroller_Played);
      _playercontroller.Paused += new EventHandler<EventArgs>(_playercontroller_Paused);
      _playercontroller.Stopped += new EventHandler<EventArgs>(_playercontroller_Stopped);
      _playercontroller.Finished += new EventHandler<EventArgs>(_playercontroller_Finished);
      _playercontroller.MediaError += new EventHandler<EventArgs>(_playercontroller_MediaError);
      _playercontroller.Tick += new EventHandler<EventArgs>(_playercontroller_Tick);

      // Both detail controls share the photo and scroll handlers, so portrait and landscape behave
      // the same.
      this.ctlCallInfoList.PhotoClick += new EventHandler<EventArgs>(this.CallInfo_PhotoClick);
      this.ctlCallInfoWide.PhotoClick += new EventHandler<EventArgs>(this.CallInfo_PhotoClick);

      //when use tap & hold menu from voicemail item trackbar, the KeyDown event is handled
      this.ctlCallInfoList.Scroll += new Dalradex.WindowsMobile.Controls.ValueChangedHandler(this.InfoPanel_Scroll);
      this.ctlCallInfoWide.Scroll += new Dalradex.WindowsMobile.Controls.ValueChangedHandler(this.InfoPanel_Scroll);

      //appearance
      pnlList.BackColor = Utils.PrimaryColor;
      pnlInfo.BackColor = Utils.ThirdColor;
      this.BackColor = Utils.ThirdColor;

      //set the menu last
      this.Menu = MenuBuilder.Menu;
    }

    /// <summary>
    /// Pauses playback, then fills the compose collection with the selected caller as recipient,
    /// the reply type, no recorded file and the message ID, before opening the reply dialog and
    /// disabling this form. It needs a selected item.
    /// </summary>
    void MenuBuilder_ReplyVm(object sender, EventArgs e)
    {
      _playercontroller.Pause();
      cc.Add(voiceMailList.SelectedItem.CallerID);
      cc.ComposeType = Resources.ComposeTypeReply;
      cc.recordedFile = "";
      cc.MessageId = voiceMailList.SelectedItem.ID.ToString();

      DialogHelper.frmMainParent = this;
      DialogHelper.ShowReply(this);
      DialogHelper.DisableMainForm(this);
    }

    /// <summary>
    /// Same as a reply but adds no recipient, so the user picks one in the forward dialog.
    /// </summary>
    void MenuBuilder_ForwardVm(object sender, EventArgs e)
    {
      _playercontroller.Pause();
      cc.ComposeType = Resources.ComposeTypeForward;
      cc.recordedFile = "";
      cc.MessageId = voiceMailList.SelectedItem.ID.ToString();

      DialogHelper.frmMainParent = this;
      DialogHelper.ShowForward(this);
      DialogHelper.DisableMainForm(this);
    }

    /// <summary>
    /// Login and first load. It clears old registry values, loads UserState, resets the audio route
    /// and throws for a missing number, for a missing PIN with no data connection, or for a stored
    /// PIN during a call. Then it loops until vmItems holds a list. Cancelling the login form
    /// throws LoadCancelException. Exceptions other than InvalidLoginException leave the handler
    /// after the cursor is reset.
    /// </summary>
    void CallListWide3_Load(object sender, EventArgs e)
    {
      // Clean old uds
      try
      {
        // Failures are ignored so that absent values do not stop the load.
        RegistryStore.DeleteProvisionURL();
        RegistryStore.DeleteDeviceMIN();
      }
      catch
      { }

      //Load the UserState
      UserState.Initialize();

      // The same call the speaker choice in MenuBuilder_AudioSwitch makes, so playback starts on
      // the speaker route.
      AudioOutputController.Unroute();

      Logger.WriteLine("phone={0}", UserState.Current.MobileDeviceNumber);

      if ( string.IsNullOrEmpty(UserState.Current.MobileDeviceNumber) )
        throw new NoNumberFromSimException();

      // With no PIN and the radio off the login cannot be checked, unless the debug flag allows
      // data in flight mode.
      if (string.IsNullOrEmpty(UserState.Current.Pin) && State.RadioOff && !DebugState.AllowFlightModeDataConnection )
        throw new NoPinOrDataConnectionException();

      if (!string.IsNullOrEmpty(UserState.Current.Pin) && State.PhoneCallTalking )
        throw new LoginWhileOnPhoneCallException();

      // An invalid PIN clears the stored PIN, so the next pass shows the login form again; the
      // loop ends only once vmItems is non-null.
      while (true)
      {
        if (string.IsNullOrEmpty(UserState.Current.Pin))
        {
          // The disclaimer appears only until the registry records that it was accepted.
          if (!RegistryStore.GetPasswordPolicyAccepted())
          {
            DialogHelper.ShowPasswordDisclaimer(this);
          }

          string login = DialogHelper.ShowLoginForm(this);
          if (DialogHelper.Result == DialogResult.Cancel)
            throw new LoadCancelException();
          UserState.Current.Pin = login;
          RegistryStore.SetPin(login);
        }

        try
        {
          Cursor.Current = Cursors.WaitCursor;

          if (!UserState.Current.IsPinValid())
            throw new InvalidLoginException();

          // The offline path loads the cached file and marks it dirty, so PhoneCallEnded or
          // Activated later reloads it from the service.
          if (State.PhoneCallTalking ||
              (State.RadioOff && !DebugState.AllowFlightModeDataConnection))
          {
            vmItems = VoiceMailController.LoadItemsFromFile();
            vmItems.IsDirty = true;
          }
          else
          {
            // The online path fetches the list, starts the audio downloads and marks the list
            // clean.
            vmItems = VoiceMailController.LoadItemsFromService();
            
            //Background Download the files
            fileManager.GetFiles ( vmItems );

            vmItems.IsDirty = false;
          }

          Logger.WriteLine("-----vmItems Load finished ---- ");
        }
        catch (InvalidLoginException)
        {
          Cursor.Current = Cursors.Default;

          // Shows the error first, then forgets the PIN in memory and in the registry, so the next
          // loop pass prompts again.
          DisplayError( Resources.MessageInvalidPin );

          UserState.Current.Pin = string.Empty;
          RegistryStore.DeletePin();
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }

        if (vmItems != null) 
          break;
      }

      // Shown before isActive is set and before the list is bound; the layout pass uses the
      // intVMCount of that moment.
      this.Show();
      myUIStatus.isActive = true;

      this.CallListWide_Resize_Update();
      this.SetVoiceMailList();

      voiceMailList.Focus();
      SplashManager.Hide();
    }

    /// <summary>
    /// Releases the interceptor, player and file manager, then kills its own process so no
    /// background thread outlives the form. Errors from the kill and from the 2-second wait are
    /// ignored.
    /// </summary>
    void CallListWide3_Disposed(object sender, EventArgs e)
    {
      smsIntercept.Dispose();
      _playercontroller.Dispose();
      fileManager.Dispose();
      
      // Exit of process to cleanup background thread
      System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
      try
      {
        proc.Kill();
      }
      catch
      {}

      try
      {
        // Wait up to 2 seconds
        proc.WaitForExit( 2000 );
      }
      catch { }
    }

    /// <summary>
    /// Pauses only if playing, so a paused or stopped player is left as it is.
    /// </summary>
    void State_PhoneIncomingCall(object sender, EventArgs e)
    {
      if (_playercontroller.State == PlayerState.Playing)
      {
        _playercontroller.Pause();
      }
    }

    /// <summary>
    /// After a flight-mode change it waits 5 seconds, then reads State.Connected. When connected
    /// and in front it reloads, rebinds and restarts downloads; when connected but in the
    /// background it only marks the list dirty for the next activation. The menu is rebuilt in
    /// either case. All exceptions are swallowed, and the cursor is reset in finally.
    /// </summary>
    void State_FlightModeChanged(object sender, EventArgs e)
    {
      try
      {
        // Blocks the thread running this handler for the full 5 seconds; State.Connected is read
        // only after this wait.
        Thread.Sleep(5000);

        Cursor.Current = Cursors.WaitCursor;
        // Pumps pending messages so the wait cursor appears before the blocking reload.
        Application.DoEvents();

        if (State.Connected)
        {
          if (myUIStatus.isActive)
          {
            vmItems = VoiceMailController.LoadItemsFromService();
            SetVoiceMailList();
            fileManager.GetFiles ( vmItems );
          }
          else
          {
            vmItems.IsDirty = true;
           }
        }
        
        MenuBuilder.Rebuild ( MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder );
      }
      catch
      {
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Same rule as an incoming call: a playing message is paused when a call starts.
    /// </summary>
    private void State_PhoneCallStarted(object sender, EventArgs e)
    {
      if (_playercontroller.State == PlayerState.Playing)
      {
        _playercontroller.Pause();
      }
    }

    /// <summary>
    /// After a call, a list left dirty (during the call or by an SMS) is reloaded. If the form is
    /// in front it reloads at once. Otherwise it calls Activate, whose Activated handler does the
    /// reload because IsDirty is still set. Errors are ignored, but the menu is always rebuilt.
    /// </summary>
    private void State_PhoneCallEnded(object sender, EventArgs e)
    {
      // A failed first load leaves vmItems null; returning here avoids dereferencing it below.
      if (vmItems == null)
      {
        //Load failed
        //Do Nothing - We will load in Activation
        return;
      }

      // User refreshed folder while on the phone call.
      try
      {
        if (vmItems.IsDirty)
        {
          if (myUIStatus.isActive)
          {
            Cursor.Current = Cursors.WaitCursor;
            vmItems = VoiceMailController.LoadItemsFromService();
            SetVoiceMailList();
            Cursor.Current = Cursors.Default;
            fileManager.GetFiles ( vmItems );
          }
          else
          {
            // Load it next time.
            this.Activate();
          }
        }
      }
      catch { /*Ignore*/}
      Cursor.Current = Cursors.Default;

      MenuBuilder.Rebuild ( MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder );
    }

    /// <summary>
    /// When Bluetooth hands-free control is active the menu builder sets its own status. Otherwise
    /// the menu's audio setting follows AudioOutputController.UseEarpiece: earpiece if true,
    /// speaker if false.
    /// </summary>
    private void State_BluetoothChanged(object sender, EventArgs e)
    {
      if (State.BluetoothHandsFreeControl)
      {
        //UI State is off but Bluetooth audio may be on
        MenuBuilder.SetBluetoothStatus();
        return;
      }

      if (AudioOutputController.UseEarpiece)
      {
        MenuBuilder.AudioSetting = AudioOutput.UseEarpiece;
      }
      else
      {
        MenuBuilder.AudioSetting = AudioOutput.UseSpeaker;
      }
    }

    private void CallListWide3_Deactivate(object sender, EventArgs e)
    {
      myUIStatus.isActive = false;   
    }

    /// <summary>
    /// Refresh on each return to the foreground. isOneActivateInProcess stops re-entry when dialogs
    /// inside this handler cause further activations. Every return path still runs the finally
    /// block, which marks the form active and clears the guard and isResizedInBackground.
    /// </summary>
    private void CallListWide3_Activated(object sender, EventArgs e)
    {
      if (myUIStatus.isOneActivateInProcess)
      {
        return;
      }

      myUIStatus.isOneActivateInProcess = true;

      try
      {
        myUIStatus.isActive = true;

        // A delete, delete-all or refresh is showing a dialog; that handler updates the list
        // itself, so activation must not reload now.
        if ( myUIStatus.isDeleteOnePending ||
             myUIStatus.isDeleteAllPending ||
             myUIStatus.isRefreshPending )
        {
          return;
        }

        // A dirty list is reloaded only when no call is in progress; during a call it stays dirty
        // for PhoneCallEnded.
        if (vmItems != null &&
            vmItems.IsDirty &&
            !State.PhoneCallTalking )
        {
          Cursor.Current = Cursors.WaitCursor;
          vmItems = VoiceMailController.LoadItemsFromService();
          SetVoiceMailList();
          fileManager.GetFiles ( vmItems );
        }
        else if ( vmItems != null &&
                  voiceMailList.Items.Count > 0 &&
                  !myUIStatus.isErrorMessagePending )
        {
          // The contact chooser is open; skipping here avoids rematching names before the user has
          // picked a contact.
          if (myUIStatus.isAddContactPending)
          {
            return;
          }

          Cursor.Current = Cursors.WaitCursor;

          // Rematches caller IDs against Outlook contacts so names and photos added outside the
          // app appear, then redraws both detail controls.
          VoiceMailController.ReloadOutlookContacts(vmItems);
          voiceMailList.Refresh();
          ctlCallInfoList.SetInfo(voiceMailList.SelectedItem);
          ctlCallInfoWide.SetInfo(voiceMailList.SelectedItem);
          
          MenuBuilder.Rebuild(MenuType.None, voiceMailList.SelectedItem, vmItems.SortOrder);
        }
      }
      catch
      {
      }
      finally
      {
        Cursor.Current = Cursors.Default;
        myUIStatus.isActive = true;
        myUIStatus.isOneActivateInProcess = false;
        myUIStatus.isResizedInBackground = false;
      }
    }

    /// <summary>
    /// The intercepted message body goes to the bubble generator, which raises
    /// BubbleLoad_EventHandler.
    /// </summary>
    private void SmsIntercept_MessageReceived(object sender, MessageInterceptorEventArgs e)
    {
      _bubbleloadgenerator.GenerateBubbleEvent(((SmsMessage)e.Message).Body);
    }

    /// <summary>
    /// The View button of the new-voicemail bubble only brings this form to the front; Activated
    /// then reloads the dirty list.
    /// </summary>
    private void BubbleNewVoicemail_ViewClick(object sender, EventArgs e)
    {
      //Default Behavior - Bring My Main Form to the Top
      this.Activate();
    }

    /// <summary>
    /// Handles a voicemail SMS. A message that is not a new notification, or that fails to parse,
    /// ends with at most a notice bubble. If the form was started by SMS or has no list yet, only a
    /// count bubble is shown. Otherwise the list is marked dirty and then reloaded now if the form
    /// is in front, or later if not. A bubble with a View button is shown when the reload is
    /// deferred.
    /// </summary>
    private void BubbleLoad_EventHandler(object sender, BubbleLoadEventArgs args)
    {
      SmsParseResult sms;
      // Spy SMS
      try
      {
        sms = SmsUtil.ParseMessage( args.SMSText );

        bool bNew = SmsUtil.JudgeNewSMSNotification( sms );
        // Not a new notification, for example one already recorded in the MD5 file: only an
        // SMS-started form shows a general bubble, then it returns.
        if (!bNew)
        {
          if (loadedBySms)
          {
            loadedBySms = false;
            Bubble.NewVoicemail(Resources.MessageGeneralSMS, false, null);
          }
          return;
        }
      }
      catch (InvalidLoginException)
      {
        // An SMS-started form only reports the login problem; otherwise the PIN is deleted, an
        // error is shown and MailBoxPasswordUpdatedException leaves the handler.
        if (loadedBySms)
        {
          loadedBySms = false;
          Bubble.NewVoicemail(Resources.MessageInvalidLoginStart, false, null);
          return;
        }

        RegistryStore.DeletePin();
        Bubble.NewVoicemail(Resources.MessageInvalidLogin, false, null);

        DisplayError ( Resources.MessageInvalidLogin );
        throw new MailBoxPasswordUpdatedException();
      }
      catch (Exception)
      {
        if (loadedBySms)
        {
          loadedBySms = false;
          Bubble.NewVoicemail(Resources.MessageNewVoicemail, false, null);
        }
        else
        {
          Bubble.NewVoicemail(Resources.MessageGeneralSmsError, false, null);
        }
        return;
      }

      //Started by the notification or main UI has not done load yet
      if (loadedBySms || vmItems == null)
      {
        // The MD5 file is written here only when no list was ever loaded, so the same SMS does not
        // raise a bubble again.
        if (vmItems == null)
        {
          SmsUtil.WriteAllMD5IntoFile();
        }

        loadedBySms = false;

        // The count picks the resource: one new message uses the singular text, and three new
        // messages use the plural text formatted with 3.
        string strMsgType =
          (sms.NewMessages == 1) ? Resources.MessageNewVoicemailSingular :
                                   Resources.MessageNewVoicemailPlural;
        string strMsg = string.Format(strMsgType, sms.NewMessages);

        Bubble.NewVoicemail(strMsg, false, null);

        return;
      }

      try
      {
        // Marked dirty before any branch, so a call or an inactive form defers the reload to
        // PhoneCallEnded or Activated.
        vmItems.IsDirty = true;

        // Always dirty else vmItems.IsDirty will make things fail
        if (State.PhoneCallTalking)
        {
          // During a call the notification is recorded in the MD5 file and only announced; the
          // list stays dirty for PhoneCallEnded.
          SmsUtil.WriteAllMD5IntoFile();

          Bubble.NewVoicemail(Resources.MessageNewVoicemailOnCall, false, null);

          return;
        }

        // Stays true when the reload is deferred, which gives the bubble a View button; it becomes
        // false when the list was refreshed in front of the user.
        bool bNoShowMenu = true;

        // Main window is front
        if ( (vmItems.IsDirty) &&
             myUIStatus.isActive &&
             !State.PhoneCallTalking )
        {
          vmItems = VoiceMailController.LoadItemsFromService();
          SetVoiceMailList();
          fileManager.GetFiles ( vmItems );
          bNoShowMenu = false;
        }
        else
        {
          // In the background the notification is recorded in the MD5 file, and the list reloads
          // at the next activation.
          SmsUtil.WriteAllMD5IntoFile();
        }

        string strMsgType =
        (sms.NewMessages == 1) ? Resources.MessageNewVoicemailSingular :
                                 Resources.MessageNewVoicemailPlural;
        string strMsg = string.Format(strMsgType, sms.NewMessages);

        if (bNoShowMenu)
        {
          Bubble.NewVoicemail(strMsg, true,
            new EventHandler(this.BubbleNewVoicemail_ViewClick));
        }
        else
        {
          Bubble.NewVoicemail(strMsg, false, null);
        }
      }
      catch (Exception)
      {
        // Any failure leaves the list dirty so a later event retries the load.
        vmItems.IsDirty = true;
      }
    }

    private void CallListWide_Resize(object sender, EventArgs e)
    {
      CallListWide_Resize_Update();
    }

    /// <summary>
    /// Lays out the panels for the current display mode. Landscape puts the list at 58% and the
    /// wide detail panel at 42% of Width: a Width of 320 gives 185 and 134. Portrait gives the list
    /// the full width and shortens it by the small detail control's height: 170 - 51 = 119. Square
    /// splits a width of 240 into 135 and 105. With no messages (intVMCount 0), landscape and
    /// portrait hide both detail controls.
    /// </summary>
    private void CallListWide_Resize_Update()
    {
      DisplayMode dm = DisplayInfo.GetDisplayMode();
      switch (dm)
      {
        case DisplayMode.Landscape:
          if (myUIStatus.intVMCount > 0)
          {
            ctlCallInfoList.Visible = false;
            pnlInfo.Visible = true;
            ctlCallInfoWide.Visible = true;
          }
          else
          {
            pnlInfo.Visible = false;
            ctlCallInfoList.Visible = false;
            ctlCallInfoWide.Visible = false;
          }
          // Full screen Width
          pnlList.Width = (int)(Width * 0.58);
          pnlInfo.Width = (int)(Width * 0.42);
          voiceMailList.Height = pnlList.Height;
          break;
        case DisplayMode.Portrait:
          if (myUIStatus.intVMCount > 0)
          {
            pnlInfo.Visible = false;
            ctlCallInfoWide.Visible = false;
            ctlCallInfoList.Visible = true;
          }
          else
          {
            pnlInfo.Visible = false;
            ctlCallInfoList.Visible = false;
            ctlCallInfoWide.Visible = false;
          }
          pnlList.Width = Width;
          ctlCallInfoList.Width = Width;
          voiceMailList.Height = pnlList.Height - ctlCallInfoList.Height;
          break;
        case DisplayMode.Square:
          // Square mode leaves pnlInfo and ctlCallInfoWide visibility as they were and only hides
          // the small control.
          pnlList.Width = (Width / 2) + 15;
          pnlInfo.Width = (Width / 2) - 15;
          ctlCallInfoList.Visible = false;
          voiceMailList.Height = pnlList.Height;
          break;
      }
      voiceMailList.Width = pnlList.Width;
      lblTitleBar.Font = DisplayInfo.GetFont(dm, DisplayFont.Medium, false);

      // The title label spans the client width less 10 pixels in every mode.
      lblTitleBar.Width = this.ClientSize.Width - 10;

    }

    /// <summary>
    /// At the end of playback the menu offers Play again and both progress bars go back to zero.
    /// </summary>
    private void _playercontroller_Finished(object sender, EventArgs e)
    {
      MenuBuilder.Rebuild(MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder);
      ctlCallInfoWide.ProgressValue = 0.0;
      ctlCallInfoList.ProgressValue = 0.0;
    }

    private void _playercontroller_Stopped(object sender, EventArgs e)
    {
      MenuBuilder.Rebuild(MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder);
    }

    private void _playercontroller_Paused(object sender, EventArgs e)
    {
      MenuBuilder.Rebuild(MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder);
    }

    /// <summary>
    /// While playing, the menu offers Pause; Stopped and Paused above switch it back to the Play
    /// menu.
    /// </summary>
    private void _playercontroller_Played(object sender, EventArgs e)
    {
      MenuBuilder.Rebuild(MenuType.PauseMenu, voiceMailList.SelectedItem, vmItems.SortOrder);
    }

    private void _playercontroller_MediaError(object sender, EventArgs e)
    {
    }

    // Dynamic update the time progress by WindowPlayerController
    void _playercontroller_Tick(object sender, EventArgs e)
    {
      // A zero duration would divide by zero in the percentage below, so the tick is skipped until
      // a duration is known.
      if (voiceMailList.SelectedItem.Duration == 0)
      {
        return;
      }

      double dNowSecond = _playercontroller.SecondsPosition;

      ctlCallInfoWide.ProgressValue = dNowSecond;
      ctlCallInfoList.ProgressValue = dNowSecond;

      // Convert.ToInt32 rounds to the nearest integer: 14.9 seconds of a 60-second message gives
      // 24.83, which rounds to 25 and marks the message read.
      int nowPercent = Convert.ToInt32((dNowSecond * 100) / voiceMailList.SelectedItem.Duration);

      //  Mark has read when make progress to 25%
      if (nowPercent >= 25 && 
          ! voiceMailList.SelectedItem.Read)
      {
        // Set once, since the check tests !Read; SaveMessage sends the change in the background
        // and redraws through its callback.
        voiceMailList.SelectedItem.Read = true;
        SaveMessage(voiceMailList.SelectedItem);
      }
    }

    /// <summary>
    /// Dragging either progress bar seeks the player and moves both bars, so the hidden control
    /// stays in step.
    /// </summary>
    void InfoPanel_Scroll(object sender, double value)
    {
      _playercontroller.SetPosition(value);
      ctlCallInfoList.ProgressValue = value;
      ctlCallInfoWide.ProgressValue = value;
    }


    /// <summary>
    /// Stops the old message and resets progress before loading the new file path. SetInfoPanel
    /// then redraws the panel and the Play menu for the new item.
    /// </summary>
    private void voiceMailList_SelectedIndexChanged(object sender, EventArgs e)
    {
      _playercontroller.Stop();

      ctlCallInfoList.ProgressValue = 0.0;
      ctlCallInfoWide.ProgressValue = 0.0;

      _playercontroller.FilePath = voiceMailList.SelectedItem.FilePath;
      SetInfoPanel();
      //somtimes selected item changed very quickly, we need doevents to make the middle items can be selected
      Application.DoEvents();
    }

    /// <summary>
    /// Return toggles play and pause through OnPlay; Right and Left fast-forward or rewind only
    /// while the form is in front.
    /// </summary>
    void voiceMailList_KeyDown ( object sender, KeyEventArgs e )
    {
      //ignore key left/right close form when item count = 0 
      if (voiceMailList.Items.Count == 0)
        return;

      switch(e.KeyCode)
      {
        //MiddleButton = Play
        case Keys.Return:
          this.OnPlay();
          break;

        //Right = Forward
        case Keys.Right:
          if (myUIStatus.isActive)
          {
            _playercontroller.FastForward();
          }
          break;

        //Left = Rewind
        case Keys.Left:
          if (myUIStatus.isActive)
          {
            _playercontroller.FastReverse();
          }
          break;
      }
    }

    /// <summary>
    /// Toggles play and pause for the selected item after these checks: the form must be in front,
    /// no call may be in progress, the item must be a playable voice message, and the volume must
    /// not be zero. The Bluetooth state is first aligned with the menu's audio choice. The duration
    /// found is stored in the item and in DurationCache, and shown on both detail controls.
    /// </summary>
    private void OnPlay()
    {
      if (!myUIStatus.isActive)
        return;

      VoiceMailItem item = voiceMailList.SelectedItem;
      // Set after a delete, which points the player at a new selected item; reassigning here
      // reloads the file before playing.
      if ( myUIStatus.isPlayFilePathChanged )
      {
        _playercontroller.FilePath = item.FilePath;
        myUIStatus.isPlayFilePathChanged = false;
      }

      // Play MediaPlayer fail and goto end & start again immdiately.
      //will cause set duration incrrectly
      int itemId = item.ID;

      // Disable play while talk
      if (State.PhoneCallTalking)
      {
        DisplayError(Resources.MessagePlayWhileTalking);
        return;
      }

      // CanPlay or other type then avoid play
      if (! item.CanPlay ||
          item.TypeOfVoiceMail != VoiceMailType.Voice )
      {
        return;
      }

      if (_playercontroller.Volume == 0)
      {

        DisplayError(Resources.MessageVolumeMuted);
        return;
      }

      //Before playback check if bluetooth is being used as specified in the menu.
      if (MenuBuilder.AudioSetting == AudioOutput.UseBluetooth)
      {
        // Bluetooth is chosen but hands-free audio is off, so it is turned on before playing.
        if (!State.BluetoothHandsFreeAudio)
        {
          //Attempt to enable the bluetooth via Agent Lib
          BluetoothController.EnableBluetooth();
        }
      }
      else if (State.BluetoothHandsFreeAudio)
      {
        // Hands-free audio is on but the earpiece or speaker is chosen, so Bluetooth is turned
        // off.
        if (MenuBuilder.AudioSetting == AudioOutput.UseEarpiece || MenuBuilder.AudioSetting == AudioOutput.UseSpeaker)
        {
          BluetoothController.DisableBluetooth();
        }
      }

      if (_playercontroller.State == PlayerState.Playing)
      {
        _playercontroller.Pause();
      }
      else
      {
        _playercontroller.Play();
      }

      //Sometimes get NAN value
      double duration = 1;

      // Requiring more than 1 also rejects NaN, since any comparison with NaN is false. A player
      // reporting 0 while an item stores 42 gives 42; when both are 0 the default of 1 remains.
      if (_playercontroller.Duration > 1)
      {
        duration = _playercontroller.Duration;
        //Knows that player is ready
        item.Duration = (int)duration;
        DurationCache.SetItem ( itemId, duration );
      }
      else
      {
        //These maybe will be Zero
        if (item.Duration > 1)
        {
          duration = item.Duration;
        }
      }

      // The selection may have changed during Play; the duration is shown only if the same item is
      // still selected.
      if (itemId == voiceMailList.SelectedItem.ID)
      {
        ctlCallInfoWide.DurationTime = duration;
        ctlCallInfoList.DurationTime = duration;

        DurationCache.SetItem ( itemId, duration );
      }
    }

    /// <summary>
    /// Binds vmItems to the list, selects and scrolls to the first item when there is one, then
    /// redraws the detail panel and recounts the title. A null vmItems changes nothing.
    /// </summary>
    private void SetVoiceMailList()
    {
      if (vmItems != null)
      {
        voiceMailList.Items = vmItems;
        if ( vmItems.Count > 0 )
        {
          voiceMailList.SelectedIndex = 0;
        }
        voiceMailList.Refresh();

        if ( vmItems.Count > 0 )
        {
          voiceMailList.EnsureVisible ( voiceMailList.SelectedIndex );
        }

        SetInfoPanel();
        VoiceMailReCount();
      }
    }

    /// <summary>
    /// Applies a download status to every item with the matching ID. If that item is selected, its
    /// detail panel is redrawn and messages are pumped so the change shows at once.
    /// </summary>
    private void fileManager_MessageStatusChange ( object sender, MessageFileEventArgs e )
     {
      foreach ( VoiceMailItem item in vmItems )
      {
        if ( item.ID == e.ID )
        {
          item.DownloadStatus = e.Status;

          if ( voiceMailList.SelectedItem != null &&
               voiceMailList.SelectedItem.ID == item.ID )
          {
            SetInfoPanel();
            Application.DoEvents();
          }
        }
      }
    }

    /// <summary>
    /// With messages, it records the count used by the layout, hides the empty label and fills both
    /// detail controls for the selected item. Without messages, it hides both detail controls,
    /// shows the empty label and builds a menu with no item, sorted by time when there is no list.
    /// Exceptions are swallowed.
    /// </summary>
    private void SetInfoPanel()
    {
      try
      {
        if (voiceMailList.Items.Count > 0)
        {
          myUIStatus.intVMCount = voiceMailList.Items.Count;
          voiceMailList.lblNoMessages.Visible = false;
          ctlCallInfoList.SetInfo(voiceMailList.SelectedItem);
          ctlCallInfoWide.SetInfo(voiceMailList.SelectedItem);
          ctlCallInfoList.ProgressValue = 0.0;
          ctlCallInfoWide.ProgressValue = 0.0;
          MenuBuilder.Rebuild(MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems.SortOrder);
        }
        else
        {
          myUIStatus.intVMCount = 0;
          pnlInfo.Visible = false;
          ctlCallInfoList.Visible = false;
          ctlCallInfoWide.Visible = false;
          voiceMailList.lblNoMessages.Visible = true;
          MenuBuilder.Rebuild(MenuType.PlayMenu, null, vmItems != null ? vmItems.SortOrder : SortOrder.ByTime);
        }
      }
      catch
      { }
    }

    /// <summary>
    /// Rebuilds the title from the counts. With 3 messages, 2 of them unread, the title is the
    /// plural total text, then a space and the new-count text for 2. Only unread messages count as
    /// urgent. The counts also go to the registry, the notification value is reset, and all item
    /// MD5 IDs are written as one string with each ID prefixed by "-", as in "-a-b".
    /// </summary>
    private void VoiceMailReCount()
    {
      int newMessages = 0;
      int urgentMessages = 0;

      int totalMessages = vmItems.Count;
      StringBuilder title = new StringBuilder(150);

      StringBuilder md5ID = new StringBuilder();

      foreach (VoiceMailItem item in voiceMailList.Items)
      {
        if ( !item.Read )
        {
          newMessages++;
          if ( item.Urgency )
          {
            urgentMessages++;
          }
        }

        // Collect current all MD5 ID
        md5ID.Append("-" + item.MD5ID);
      }

      //Title Bar Notifcations
      if ( totalMessages == 1 )
      {
        title.Append ( string.Format ( Resources.StatusTotalSingular, totalMessages.ToString() ) );
      }
      else
      {
        title.Append ( string.Format ( Resources.StatusTotalPlural, totalMessages.ToString() ) );
      }

      if (newMessages > 0)
      {
        title.Append ( string.Format ( " " + Resources.StatusNew, newMessages.ToString() ) );
      }
      else if (newMessages == 0)
      { 
        // Need one sentence to clear balloon of wap push.
        Bubble.DismissBubble();
      }
      
      // The quota is fed the total, and the full warning appears from 90 percent.
      Quota.Count = totalMessages;
      if (Quota.PercentFull >= 90)
      {
        title.Append ( string.Format ( " " + Resources.StatusFull, Quota.PercentFull ) );
      }
       
      lblTitleBar.Text = title.ToString();
      RegistryStore.SetMessageCount ( newMessages, urgentMessages );
      RegistryStore.SetVmailNotification(0);

      // Update md5 file to prevent balloon disturb again
      SmsUtil.WriteAllMD5IntoFile ( md5ID );
    }

    /// <summary>
    /// Skipped with the radio off or during a call; the item's Read flag is already set in memory
    /// either way. The ID and the callback travel to the pool thread in a two-element array.
    /// </summary>
    private void SaveMessage(VoiceMailItem item)
    {
      if ( State.RadioOff || State.PhoneCallTalking )
        return;

      object[] save_state = new object[2];
      save_state[0] = item.ID;
      //The callBack does the presentation when it completes.
      save_state[1] = new SaveMessageCallbackDelegate(this.SaveMessageCallback);
      WaitCallback callback = new WaitCallback(this.BackgroundSaveMessage);
      ThreadPool.QueueUserWorkItem(callback, save_state);
    }

    /// <summary>
    /// Runs on a thread-pool thread. It saves the message state, refreshes the cached XML, ignores
    /// failures, and then always runs the callback on the form's thread through Invoke with the
    /// same ID.
    /// </summary>
    private void BackgroundSaveMessage(object state)
    {
      object[] save_state = (object[])state;
      int id = (int)save_state[0];
      SaveMessageCallbackDelegate callback = (SaveMessageCallbackDelegate)save_state[1];
      try
      {
        using (VoiceMailController ctrler = new VoiceMailController())
        {
          ctrler.SaveMessage(id.ToString());
        }
        VoiceMailController.BackgroundRefreshXml();
      }
      catch
      {
        //Exception logging done in the controller.
      }
      this.Invoke(callback, new object[] { id });
    }

    /// <summary>
    /// The item is looked up by ID because a reload may have replaced the list; a missing item
    /// skips only the icon update.
    /// </summary>
    private void SaveMessageCallback(int id)
    {
      VoiceMailItem item = vmItems.GetItemById(id);
      if (item != null)
      {
        item.SetIcon();
      }

      VoiceMailReCount();

      voiceMailList.Refresh();

      Application.DoEvents();
    }

    #region Menu Event Handlers

    private void mnuFoward_Click(object sender, EventArgs e)
    {
    }

    private void mnuComposeVM_Click(object sender, EventArgs e)
    {
    }

    private void mnuForwardEmail_Click(object sender, EventArgs e)
    {
    }

    private void frmContact_ContactChanged(object o, ContactChangedEventArgs e)
    {
      // Mono raises no Activated once the dialog closes; the activation refresh matches names again.
      CallListWide3_Activated(o, e);
    }
    
    /// <summary>
    /// Opens the contact detail dialog modally for the selected message's linked contact, the same
    /// dialog the photo click opens.
    /// </summary>
    private void MenuBuilder_ViewContact(object sender, EventArgs e)
    {
      Contact c = voiceMailList.SelectedItem.Contact;
      ContactDialog detailedContact = new ContactDialog(c.ItemId);
      detailedContact.ShowDialog();
    }

    /// <summary>
    /// isAddContactPending keeps Activated from refreshing while the chooser is open. Cancelling
    /// disposes the chooser and returns; finally clears the flag and hides the soft keyboard. Any
    /// error is shown as its message.
    /// </summary>
    private void MenuBuilder_AddContact(object sender, EventArgs e)
    {
      try
      {
        myUIStatus.isAddContactPending = true;

        //Format the phone number appropriately so phone OL can look it up correctly
        string number = Utils.FormatPhoneNumber(voiceMailList.SelectedItem.CallerID);

        //First have the user determine which contact we should associate/add the voicemail with
        ChooseContactDialog dlgContact = new ChooseContactDialog();
        dlgContact.AllowNewContactSelection = true;
        dlgContact.Owner = this;
        DialogResult result = dlgContact.ShowDialog();
        //If the user decides not to do anything close the dialog.
        if (result == DialogResult.Cancel)
        {
          dlgContact.Dispose();
          return;
        }

        // Cleared before the add-contact form opens, so its ContactChanged refresh through the
        // Activated handler is not skipped.
        myUIStatus.isAddContactPending = false;

        Contact selectedContact = dlgContact.SelectedContact;
        AddContact frmContact = new AddContact(selectedContact, number);
        frmContact.Owner = this;
        frmContact.ContactChanged += new ContactChangedEventHandler(frmContact_ContactChanged);
        frmContact.ShowDialog();

        //Get rid of the dialog's resources.
        dlgContact.Dispose();
        frmContact.Dispose();
      }
      catch (Exception ex)
      {
        DisplayError ( ex.Message );
      }
      finally
      {
        myUIStatus.isAddContactPending = false;
        SipKeyboard.Hide();
      }
    }

    /// <summary>
    /// Copies the selected message's audio to a file the user picks. The suggested name is the
    /// display text without spaces, a dash and a yyyyMMdd-HHmmss timestamp: "555 1234" gives
    /// "5551234-" followed by the time. IO errors show the archive message, and other errors show
    /// their own text.
    /// </summary>
    private void MenuBuilder_Archive(object sender, EventArgs e)
    {
      SaveFileDialog dlg = new SaveFileDialog();

      VoiceMailItem item = voiceMailList.SelectedItem;

      dlg.FileName = String.Format("{0}-{1}", item.DisplayText.Replace(" ", ""), item.Time.ToString("yyyyMMdd-HHmmss"));
      dlg.Filter = "Qualcomm PureVoice File|*.qcp";

      if (dlg.ShowDialog() != DialogResult.OK)
        return;

      try
      {
        // File.Copy without overwrite fails on an existing target, so an existing file is deleted
        // first.
        if (File.Exists(dlg.FileName))
          File.Delete(dlg.FileName);

        File.Copy(item.FilePath, dlg.FileName);
      }
      catch (IOException)
      {
        DisplayError ( Resources.MessageArchiveIO );
      }
      catch (Exception ex)
      {
        DisplayError ( ex.Message );
      }
    }

    /// <summary>
    /// Pauses a playing message, then dials the selected caller.
    /// </summary>
    private void MenuBuilder_Callback(object sender, EventArgs e)
    {
      try
      {
        if (_playercontroller.State == PlayerState.Playing)
        {
          _playercontroller.Pause();
        }

        Phone phone = new Phone();
        phone.Talk(voiceMailList.SelectedItem.CallerID);
      }
      catch (Exception ex)
      {
        DisplayError ( ex.Message );
      }
    }

    /// <summary>
    /// Dials a fixed string through Phone.Talk; any error is shown as its message.
    /// </summary>
    private void MenuBuilder_CallVoicemail(object sender, EventArgs e)
    {
      try
      {
        Phone phone = new Phone();
        phone.Talk("*86");
      }
      catch (Exception ex)
      {
        DisplayError( ex.Message );
      }
    }

    /// <summary>
    /// Starts a new message with no recipient or source message, as the reply handler does.
    /// </summary>
    private void MenuBuilder_Compose(object sender, EventArgs e)
    {
      _playercontroller.Pause();
      cc.ComposeType = Resources.ComposeTypeCompose;
      cc.recordedFile = "";

      DialogHelper.frmMainParent = this;
      DialogHelper.ShowCompose(this);
      DialogHelper.DisableMainForm(this);
    }

    /// <summary>
    /// Deletes the selected message on the server, removes its local file and list entry, and
    /// recounts. isDeleteOnePending keeps Activated from reloading while the confirmation dialog
    /// shows. The no-connection exception thrown below is shown by the general catch. IO errors are
    /// dropped.
    /// </summary>
    void MenuBuilder_Delete(object sender, EventArgs e)
    {
      try
      {
        myUIStatus.isDeleteOnePending = true;

        if (!State.Connected)
        {
          throw new Exception(Resources.MessageNoFlightModeDelete);
        }

        if (DialogHelper.ShowYesNo(Resources.MessageConfirmDelete) == DialogResult.No)
        {
          return;
        }

        Cursor.Current = Cursors.WaitCursor;

        _playercontroller.Stop();
        using (VoiceMailController ctrler = new VoiceMailController())
        {
          ctrler.DeleteMessage(voiceMailList.SelectedItem.ID.ToString());
          MessageFileManager.DeleteFile ( voiceMailList.SelectedItem );
          voiceMailList.Remove(voiceMailList.SelectedItem);

          VoiceMailReCount();

          if (voiceMailList.Items.Count > 0)
          {
            // Deleting the last entry leaves the index one past the end: with 3 items, deleting
            // index 2 leaves 2 items, so the index moves back to 1.
            if (voiceMailList.SelectedIndex == voiceMailList.Items.Count)
            {
              voiceMailList.SelectedIndex = voiceMailList.SelectedIndex -1;
            }
            _playercontroller.FilePath = voiceMailList.SelectedItem.FilePath;
            // Tells OnPlay to reload the player's file before playing the new selection.
            myUIStatus.isPlayFilePathChanged = true;
          }

          voiceMailList.Refresh();
          SetInfoPanel();

          // The local XML cache is refreshed in the background so it matches the server.
          VoiceMailController.BackgroundRefreshXml();
        }
      }
      catch (IOException)
      {
        //Let this one fail. If they refresh, it'll be gone.
      }
      catch (Exception ex)
      {
        // Shown, as the no-connection message thrown above must be.
        DisplayError(ex.Message);
      }
      finally
      {
        myUIStatus.isDeleteOnePending = false;
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Collects every listed ID and sends them in one UpdateMessage call, then deletes all local
    /// audio files and empties the list. SetInfoPanel then shows the empty state before the title
    /// is recounted.
    /// </summary>
    void MenuBuilder_DeleteAll(object sender, EventArgs e)
    {
      try
      {
        myUIStatus.isDeleteAllPending = true;

        if (!State.Connected)
        {
          throw new Exception(Resources.MessageNoFlightModeDelete);
        }

        if (DialogHelper.ShowYesNo(Resources.MessageConfirmDeleteAll) == DialogResult.No)
        {
          return;
        }

        Cursor.Current = Cursors.WaitCursor;

        _playercontroller.Stop();

        List<int> ids = new List<int>();
        foreach (VoiceMailItem item in voiceMailList.Items)
        {
          ids.Add(item.ID);
        }

        using (VoiceMailController ctrler = new VoiceMailController())
        {
          ctrler.UpdateMessage(null, ids); 
        }
        MessageFileManager.DeleteAllFiles ();
        voiceMailList.Clear();

        SetInfoPanel();
        VoiceMailReCount();
      }
      catch (Exception ex)
      {
        // Shown, as the no-connection message thrown above must be.
        DisplayError(ex.Message);
      }
      finally
      {
        myUIStatus.isDeleteAllPending = false;
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// After confirmation it forgets the PIN and deletes the cached XML and audio files. Dispose
    /// then runs the Disposed handler, which ends the process.
    /// </summary>
    private void MenuBuilder_Logout(object sender, EventArgs e)
    {
      DialogResult result = DialogHelper.ShowYesNo( Resources.MessageConfirmLogout );
      if (result != DialogResult.Yes)
      {
        return;
      }

      RegistryStore.DeletePin();

      VoiceMailController.DeleteXmlFile();
      MessageFileManager.DeleteAllFiles ();
      Dispose();
    }

    private void MenuBuilder_Pause(object sender, EventArgs e)
    {
      _playercontroller.Pause();
    }

    private void MenuBuilder_Play(object sender, EventArgs e)
    {
      OnPlay();
    }

    /// <summary>
    /// Reloads the list from the service. isRefreshPending keeps Activated out meanwhile. Playback
    /// is stopped and play/pause and the menu are disabled while the load runs, then the list is
    /// rebound and downloads start. No connection throws a message that the general catch shows.
    /// </summary>
    private void MenuBuilder_Refresh(object sender, EventArgs e)
    {
      try
      {
        myUIStatus.isRefreshPending = true;

        if (!State.Connected)
        {
          throw new Exception(Resources.MessageNoDataConnectionToRefresh);
        }
        
        WaitManager.BeginWait();
        _playercontroller.Stop();
        MenuBuilder.DisablePlayPauseAndMenu();
        vmItems = VoiceMailController.LoadItemsFromService();

        WaitManager.EndWait();
        SetVoiceMailList();

        fileManager.GetFiles ( vmItems );
      }
      catch (IOException)
      {
        DisplayError(Resources.MessageVVMListIO);
      }
      catch (Exception ex)
      {
        DisplayError(ex.Message);
      }
      finally
      {
        myUIStatus.isRefreshPending = false;
        Cursor.Current = Cursors.Default;
        // Also after a load that threw, which left play/pause and the menu disabled.
        MenuBuilder.Rebuild(MenuType.PlayMenu, voiceMailList.SelectedItem, vmItems != null ? vmItems.SortOrder : SortOrder.ByTime);
      }
    }

    private void MenuBuilder_ReplySms(object sender, EventArgs e)
    {
      OutLookController.SendSMS(voiceMailList.SelectedItem.CallerID);
    }

    /// <summary>
    /// Attaches the selected audio to an MMS whose subject carries the user's number and whose body
    /// carries the time, length and caller. The length shows minutes and seconds: 75 seconds gives
    /// "01:15".
    /// </summary>
    private void MenuBuilder_ForwardMms(object sender, EventArgs e)
    {
      VoiceMailItem item = voiceMailList.SelectedItem;
      TimeSpan t = TimeSpan.FromSeconds(item.Duration);
      string length = String.Format("{0}:{1}", (t.Minutes.ToString("00")), (t.Seconds.ToString("00")));
      MMSUtil.Attach(item.FilePath,
        String.Format(Resources.MessageForwardSubject, Utils.FormatPhoneNumber(UserState.Current.MobileDeviceNumber)),
        String.Format(Resources.MessageForwardBody, item.Time, length, Utils.FormatPhoneNumber(item.CallerID)));
    }

    void MenuBuilder_Help(object sender, EventArgs e)
    {
      DialogHelper.ShowHelp();
    }

    /// <summary>
    /// Shows the upgrade notice, then opens the upgrade URL from DebugState.
    /// </summary>
    void MenuBuilder_Upgrade(object sender, EventArgs e)
    {
      DialogHelper.ShowUpgradeMessage();
      Shell.LaunchApp(DebugState.UpgradeUrl);
    }

    /// <summary>
    /// Ignored while the form is in the background. Earpiece routes audio at once only if a message
    /// is playing. Speaker unroutes. Both turn Bluetooth off. Bluetooth is only recorded in the
    /// menu if hands-free audio is on after enabling it; otherwise an error is shown.
    /// </summary>
    private void MenuBuilder_AudioSwitch(object sender, AudioEventArgs e)
    {
      if ( ! myUIStatus.isActive)
        return;

      if (e.AudioOutput == AudioOutput.UseEarpiece)
      {
        AudioOutputController.UseEarpiece = true;

        if (_playercontroller.State == PlayerState.Playing)
          AudioOutputController.Route();

        BluetoothController.DisableBluetooth();
        MenuBuilder.AudioSetting = AudioOutput.UseEarpiece;
      }
      else if (e.AudioOutput == AudioOutput.UseSpeaker)
      {
        AudioOutputController.UseEarpiece = false;
        AudioOutputController.Unroute();
        BluetoothController.DisableBluetooth();
        MenuBuilder.AudioSetting = AudioOutput.UseSpeaker;
      }
      else if (e.AudioOutput == AudioOutput.UseBluetooth)
      {
        BluetoothController.EnableBluetooth();

        if (State.BluetoothHandsFreeAudio)
        {
          MenuBuilder.AudioSetting = AudioOutput.UseBluetooth;
        }
        else
        {
          DisplayError(Resources.MessageBluetoothFailure);
        }
      }
    }

    /// <summary>
    /// Stores the new order on the collection, and rebinding selects the first item again.
    /// </summary>
    private void MenuBuilder_Sort(object sender, SortEventArgs e)
    {
      vmItems.SortOrder = e.SortOrder;
      SetVoiceMailList();
    }

    /// <summary>
    /// With no linked contact it offers to add one through the menu builder; otherwise it opens the
    /// contact detail dialog.
    /// </summary>
    private void CallInfo_PhotoClick(object sender, EventArgs e)
    {
      if(voiceMailList.SelectedItem.Contact == null)
      {
        DialogResult result = DialogHelper.ShowYesNo(Resources.MessageConfirmAddContact); 
        if (result == DialogResult.Yes)
        {
          MenuBuilder.AddViewContact(sender, e);
        }
      }
      else
      {
        Contact c = voiceMailList.SelectedItem.Contact;
        ContactDialog detailedContact = new ContactDialog(c.ItemId);
        detailedContact.ShowDialog();
      }
    }
  
    #endregion

    /// <summary>
    /// The flag stays set while the modal error dialog is open, so an Activated event fired
    /// meanwhile skips the contact refresh.
    /// </summary>
    void DisplayError(string _errormessage)
    {
      myUIStatus.isErrorMessagePending = true;

      DialogHelper.ShowErrorMessage(_errormessage);

      myUIStatus.isErrorMessagePending = false;
    }

    /// <summary>
    /// The duration cache is saved before the controls are released.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      DurationCache.Save();
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Layout for a 320 by 188 client: an 18-pixel black strip across the top holds the title, with
    /// a list panel and an info panel of 160 each below it. CallListWide_Resize_Update later sets
    /// the real widths, and the constructor replaces mainMenu.
    /// </summary>
    private void InitializeComponent()
    {
      this.splTop = new System.Windows.Forms.Splitter();
      this.pnlList = new System.Windows.Forms.Panel();
      this.ctlCallInfoList = new VVM.Controls.CallInfoList();
      this.voiceMailList = new VoiceMailListView3();
      this.lblTitleBar = new System.Windows.Forms.Label();
      this.pnlInfo = new System.Windows.Forms.Panel();
      this.ctlCallInfoWide = new VVM.Controls.CallInfoWide();
      this.mainMenu = new System.Windows.Forms.MainMenu();
      this.pnlList.SuspendLayout();
      this.pnlInfo.SuspendLayout();
      this.SuspendLayout();
      // 
      // splTop
      // 
      this.splTop.BackColor = System.Drawing.Color.Black;
      this.splTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.splTop.Location = new System.Drawing.Point(0, 0);
      this.splTop.Name = "splTop";
      this.splTop.Size = new System.Drawing.Size(320, 18);
      // 
      // pnlList
      // 
      this.pnlList.Controls.Add(this.ctlCallInfoList);
      this.pnlList.Controls.Add(this.voiceMailList);
      this.pnlList.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnlList.Location = new System.Drawing.Point(0, 18);
      this.pnlList.Name = "pnlList";
      this.pnlList.Size = new System.Drawing.Size(160, 170);
      // 
      // ctlCallInfoList
      // 
      this.ctlCallInfoList.Dock = System.Windows.Forms.DockStyle.Top;
      this.ctlCallInfoList.Location = new System.Drawing.Point(0, 200);
      this.ctlCallInfoList.Name = "ctlCallInfoList";
      this.ctlCallInfoList.Size = new System.Drawing.Size(160, 51);
      this.ctlCallInfoList.TabIndex = 1;
      // 
      // voiceMailList
      // 
      this.voiceMailList.Dock = System.Windows.Forms.DockStyle.Top;
      this.voiceMailList.Location = new System.Drawing.Point(0, 0);
      this.voiceMailList.Name = "voiceMailList";
      this.voiceMailList.Size = new System.Drawing.Size(160, 200);
      this.voiceMailList.TabIndex = 2;
      this.voiceMailList.Text = "voiceMailListView31";
      // 
      // lblTitleBar
      // 
      this.lblTitleBar.BackColor = System.Drawing.Color.Black;
      this.lblTitleBar.ForeColor = System.Drawing.Color.White;
      this.lblTitleBar.Location = new System.Drawing.Point(4, 2);
      this.lblTitleBar.Name = "lblTitleBar";
      this.lblTitleBar.Size = new System.Drawing.Size(220, 15);
      this.lblTitleBar.Text = "VOICEMAILS";
      // 
      // pnlInfo
      // 
      this.pnlInfo.Controls.Add(this.ctlCallInfoWide);
      this.pnlInfo.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnlInfo.Location = new System.Drawing.Point(160, 18);
      this.pnlInfo.Name = "pnlInfo";
      this.pnlInfo.Size = new System.Drawing.Size(160, 170);
      // 
      // ctlCallInfoWide
      // 
      this.ctlCallInfoWide.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlCallInfoWide.Location = new System.Drawing.Point(0, 0);
      this.ctlCallInfoWide.Name = "ctlCallInfoWide";
      this.ctlCallInfoWide.Size = new System.Drawing.Size(160, 170);
      this.ctlCallInfoWide.TabIndex = 0;
      // 
      // CallListWide3
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.SystemColors.InactiveBorder;
      // No frame, as on the phone: the layout sizes the panels from Width, the screen's width.
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.ClientSize = new System.Drawing.Size(320, 188);
      this.Controls.Add(this.pnlInfo);
      this.Controls.Add(this.lblTitleBar);
      this.Controls.Add(this.pnlList);
      this.Controls.Add(this.splTop);
      this.KeyPreview = true;
      this.Menu = this.mainMenu;
      this.Name = "CallListWide3";
      this.Text = "Visual VM";
      this.pnlList.ResumeLayout(false);
      this.pnlInfo.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
