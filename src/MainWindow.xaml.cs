/*
 * Runs the main window: a frame that switches between content pages, and a set of overlay popups
 * (login, VIP, loading screens, user info, update notice) shown by adding an OverlayAdorner to the
 * root's adorner layer and hidden by removing it. The constructor publishes the window through the
 * static Instance, so other views can call the public Show/Close methods, and starts a background
 * server check for anchor data and app versions. Most pages and overlays are built in
 * MainWindow_Loaded, which must run before any Show/Close call. Login state, VIP end times and the
 * editor text are read from and written to UserInfo settings.
 */
using 文字转语音.Api;
using 文字转语音.Models;
using 文字转语音.UserComponent;
using 文字转语音.UserComponent.ToolsComponent;
using 文字转语音.Utils;
using 文字转语音.Views;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace 文字转语音
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Built once in MainWindow_Loaded and reused on every visit, so its text survives page
        /// switches; Ctrl+S saves that text under the "text" setting.
        /// </summary>
        private WorkSpace workSpace;

        private DialogueDubbing dialogueDubbing;

        private DubbingAnchor dubbingAnchor;

        private SampleTemplate sampleTemplate;

        private Works works;

        private UserInfoView userInfoView;

        private CutAudio cutAudio;

        private VipView vipView;

        /// <summary>
        /// Assigned only in MainWindow_Loaded; every Show/Close method goes through it, so calling
        /// one before the window has loaded hits a null field.
        /// </summary>
        private AdornerLayer adornerLayer;

        /// <summary>
        /// Null until ShowLoginPopup first runs, which then replaces it with a new LoginView each
        /// time.
        /// </summary>
        private OverlayAdorner adornerLogin;

        private OverlayAdorner adornerVip;

        private OverlayAdorner adornerLoadingLogin;

        private OverlayAdorner adornerLoadingSynth;

        private OverlayAdorner adornerLoadingMP4;

        private OverlayAdorner adornerLoadingUpload;

        private OverlayAdorner adornerLoadingSave;

        private OverlayAdorner adornerSynth;

        private OverlayAdorner adornerUserInfo;

        private OverlayAdorner adornerUpdateMandatory;

        private OverlayAdorner adornerLoading;

        /// <summary>
        /// Built in the constructor, unlike the overlays created in MainWindow_Loaded, each
        /// wrapping its own new view instance.
        /// </summary>
        private OverlayAdorner adornerDubbingAnchor;

        private OverlayAdorner adornerBackgroundMusic;

        /// <summary>
        /// Set in the constructor so other views can reach this window without holding a reference
        /// to it.
        /// </summary>
        public static MainWindow Instance { get; private set; }

        public MainWindow()
        {
            InitializeComponent();
            Instance = this;
            // Not awaited: the file cleanup runs right away in the constructor, and the server
            // reply is handled later on the UI thread, possibly before Loaded.
            GetControl();
            DataContext = new Common.CommonViewModel();
            Loaded += MainWindow_Loaded;
            adornerDubbingAnchor = new OverlayAdorner(root, new DubbingAnchor());
            adornerBackgroundMusic = new OverlayAdorner(root, new BackgroundMusic());
        }

        /// <summary>
        /// Order matters: the pages and overlays are created first, because checkedMenu_1 navigates
        /// to workSpace and ChangeLoginStatus changes its text limit.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            workSpace = new WorkSpace();
            // Restores the text last saved with Ctrl+S in Window_KeyDown.
            workSpace.text.Text = UserInfo.GetSettingString("text");
            dubbingAnchor = new DubbingAnchor();
            dialogueDubbing = new DialogueDubbing();
            sampleTemplate = new SampleTemplate();
            works = new Works();
            userInfoView = new UserInfoView();
            cutAudio = new CutAudio();
            vipView = new VipView();
            adornerLayer = AdornerLayer.GetAdornerLayer(root);
            adornerVip = new OverlayAdorner(root, vipView);
            adornerLoadingLogin = new OverlayAdorner(root, new LoadingLogin());
            adornerLoadingSynth = new OverlayAdorner(root, new LoadingSynth());
            adornerLoadingMP4 = new OverlayAdorner(root, new LoadingMP4());
            adornerLoadingUpload = new OverlayAdorner(root, new LoadingUpload());
            adornerLoadingSave = new OverlayAdorner(root, new LoadingSave());
            adornerSynth = new OverlayAdorner(root, new Synth());
            adornerUserInfo = new OverlayAdorner(root, userInfoView);
            adornerUpdateMandatory = new OverlayAdorner(root, new Update_Mandatory());
            adornerLoading = new OverlayAdorner(root, new Loading());
            checkedMenu_1();
            ChangeLoginStatus();
        }

        /// <summary>
        /// Deletes a leftover "文字转语音.old" file from the working directory, then asks the server for
        /// control data. Only a status of "0" is acted on, and on that status both the anchor cache
        /// check and the version check run.
        /// </summary>
        private async void GetControl()
        {
            string oldFilePath = Path.Combine(Directory.GetCurrentDirectory(), "文字转语音.old");
            if (File.Exists(oldFilePath))
            {
                File.Delete(oldFilePath);
            }
            JObject result = await RequestApi.GrayControl(null);
            if (result["status"].ToString().Equals("0"))
            {
                string anchorDetailVersion = result["AnchorDetailVersion"].ToString();
                string localAnchorDetailVersion = UserInfo.GetSettingString("LocalAnchorDetailVersion").ToString();
                // First run: there is no local version yet, so the server's version is stored and
                // the cached anchor data is kept.
                if (localAnchorDetailVersion == null || "" == localAnchorDetailVersion)
                {
                    UserInfo.UpdateSettingString("LocalAnchorDetailVersion", anchorDetailVersion);
                }
                else if (anchorDetailVersion != localAnchorDetailVersion)
                {
                    // The anchor version changed, so the thirteen cached keys AnchorDatas and
                    // AnchorDatas1 to AnchorDatas12 are emptied, and then the new version is
                    // stored so this runs once per change.
                    UserInfo.UpdateSettingString("AnchorDatas", "");
                    UserInfo.UpdateSettingString("AnchorDatas1", "");
                    UserInfo.UpdateSettingString("AnchorDatas2", "");
                    UserInfo.UpdateSettingString("AnchorDatas3", "");
                    UserInfo.UpdateSettingString("AnchorDatas4", "");
                    UserInfo.UpdateSettingString("AnchorDatas5", "");
                    UserInfo.UpdateSettingString("AnchorDatas6", "");
                    UserInfo.UpdateSettingString("AnchorDatas7", "");
                    UserInfo.UpdateSettingString("AnchorDatas8", "");
                    UserInfo.UpdateSettingString("AnchorDatas9", "");
                    UserInfo.UpdateSettingString("AnchorDatas10", "");
                    UserInfo.UpdateSettingString("AnchorDatas11", "");
                    UserInfo.UpdateSettingString("AnchorDatas12", "");
                    UserInfo.UpdateSettingString("LocalAnchorDetailVersion", anchorDetailVersion);
                }
            }
            if (result["status"].ToString().Equals("0"))
            {
                string newVersionCode = result["newversioncode"].ToString();
                string newVersion = newVersionCode.Split('|')[0];
                string text5 = newVersionCode.Split('|')[1];
                // Dots are removed and the digits compared as one integer. For example, "1.2.0|x"
                // gives "1.2.0", then 120, which is more than 115 from "1.1.5", so the update
                // overlay is shown.
                int newVersionNumber = int.Parse(newVersion.Replace(".", ""));
                if (int.Parse("1.1.5".Replace(".", "")) < newVersionNumber)
                {
                    // This needs adornerLayer and adornerUpdateMandatory, which are only set in
                    // MainWindow_Loaded. The reply can come before Loaded, so it then waits for it.
                    if (IsLoaded)
                    {
                        ShowUpdate_Mandatory();
                    }
                    else
                    {
                        Loaded += (s, e) => ShowUpdate_Mandatory();
                    }
                }
                // The whole version string is stored whether or not an update was shown.
                UserInfo.UpdateSettingString("newversioncode", newVersionCode);
            }
        }

        /// <summary>
        /// Shared handler for the menu items. The item's DataContext is an image path, and the menu
        /// number is taken from its end. Before navigating it calls DisPose on both player
        /// singletons and calls works.GoBack and cutAudio.Playing with null arguments.
        /// </summary>
        private void checkedMenu(object sender, RoutedEventArgs e)
        {
            NAudioPlayerUtil.Instance.DisPose();
            NAudioBgmPlayerUtil.Instance.DisPose();
            works.GoBack(null, null);
            cutAudio.Playing(null, null);
            // Drops ".png" and everything after it. For example, "menu-3.png" becomes "menu-3",
            // its last two characters are "-3", and the leading dash is removed, giving "3".
            string imagePath = ((sender as FrameworkElement).DataContext as string).Replace(".png", "|").Split('|')[0];
            string menuNumber = imagePath.Substring(imagePath.Length - 2, 2);
            if ("-" == menuNumber.Substring(0, 1))
            {
                menuNumber = menuNumber.Substring(1, 1);
            }
            // A suffix such as "12" matches no case, so the frame stays where it is. Cases 5 and 6
            // build a new page on every visit; the others reuse the instances made in
            // MainWindow_Loaded.
            switch (menuNumber)
            {
                case "1":
                    frame.NavigationService.Navigate(workSpace);
                    break;
                case "2":
                    frame.NavigationService.Navigate(dialogueDubbing);
                    break;
                case "3":
                    frame.NavigationService.Navigate(dubbingAnchor);
                    break;
                case "4":
                    frame.NavigationService.Navigate(sampleTemplate);
                    break;
                case "5":
                    frame.NavigationService.Navigate(new AudioTools());
                    break;
                case "6":
                    frame.NavigationService.Navigate(new VideoTools());
                    break;
                case "7":
                    frame.NavigationService.Navigate(works);
                    // Called after Navigate, on the same cached Works page that was just shown.
                    works.SelecteWorks();
                    break;
            }
        }

        public void checkedMenu_1()
        {
            Menu1.IsChecked = true;
            frame.NavigationService.Navigate(workSpace);
        }

        /// <summary>
        /// Does the same as menu case "7", but sets Menu7's checked state itself, because no click
        /// is involved.
        /// </summary>
        public void checkedMenu_4()
        {
            Menu7.IsChecked = true;
            frame.NavigationService.Navigate(works);
            works.SelecteWorks();
        }

        /// <summary>
        /// The VIP overlay is taken down first so the login view is not stacked on top of it.
        /// </summary>
        public void ShowLoginPopup(object sender, RoutedEventArgs e)
        {
            adornerLayer.Remove(adornerVip);
            adornerLogin = new OverlayAdorner(root, new LoginView());
            adornerLayer.Add(adornerLogin);
        }

        /// <summary>
        /// Moves from the login overlay to the VIP overlay. adornerVip is removed before it is
        /// added, so repeated calls leave it in the layer once.
        /// </summary>
        public async void ShowVipPopup(object sender, MouseButtonEventArgs e)
        {
            if (adornerLogin != null)
            {
                adornerLayer.Remove(adornerLogin);
            }
            adornerLayer.Remove(adornerVip);
            adornerLayer.Add(adornerVip);
            Ad();
            try
            {
                // Any failure here, including a non-numeric Market setting or a failed request, is
                // swallowed so the popup still shows.
                if (Convert.ToInt32(UserInfo.GetSettingString("Market")) > 5)
                {
                    string eventid = UserInfo.GetSettingString("ExternalIp").ToString();
                    await RequestApi.Advertisement(new JObject
                    {
                        {
                            "click_id",
                            eventid
                        },
                        {
                            "eventType",
                            "7"
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The same as ShowVipPopup, but it switches the view with vipView.ShowSvip and sends no
        /// event of its own, only the one Ad may send.
        /// </summary>
        public async void ShowVipPopup_Svip()
        {
            if (adornerLogin != null)
            {
                adornerLayer.Remove(adornerLogin);
            }
            adornerLayer.Remove(adornerVip);
            adornerLayer.Add(adornerVip);
            vipView.ShowSvip(null, null);
            Ad();
        }

        /// <summary>
        /// Sends an event only when a stored VIP or SVIP end time differs from the last value
        /// reported. Convert.ToInt32 turns a null Market setting into 0, so no request is made.
        /// </summary>
        public async void Ad()
        {
            string vipendtime_now = UserInfo.GetSettingString("vipendtime");
            string svipendtime_now = UserInfo.GetSettingString("svipendtime");
            string vipendtime_old = UserInfo.GetSettingString("oldvipendtime");
            string svipendtime_old = UserInfo.GetSettingString("oldsvipendtime");
            if (vipendtime_now != vipendtime_old || svipendtime_now != svipendtime_old)
            {
                if (Convert.ToInt32(UserInfo.GetSettingString("Market")) > 5)
                {
                    try
                    {
                        string eventid = UserInfo.GetSettingString("ExternalIp").ToString();
                        await RequestApi.Advertisement(new JObject
                        {
                            {
                                "click_id",
                                eventid
                            },
                            {
                                "eventType",
                                "10"
                            },
                            {
                                "fee",
                                0
                            }
                        });
                        // The end times are recorded as reported only after the request succeeds.
                        // If it throws, the old values stay and the next call tries again.
                        UserInfo.UpdateSettingString("oldvipendtime", vipendtime_now);
                        UserInfo.UpdateSettingString("oldsvipendtime", svipendtime_now);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other VIP popups, this one never calls Ad.
        /// </summary>
        public async void ShowVipPopup_CharacterPack()
        {
            if (adornerLogin != null)
            {
                adornerLayer.Remove(adornerLogin);
            }
            adornerLayer.Remove(adornerVip);
            adornerLayer.Add(adornerVip);
            vipView.ShowCharacterPack(null, null);
        }

        public void CloseVip()
        {
            adornerLayer.Remove(adornerVip);
        }

        public void CloseLogin()
        {
            adornerLayer.Remove(adornerLogin);
        }

        /// <summary>
        /// A non-empty "userId" setting means logged in. The Content and Tag string pair of
        /// loginBtnShow is swapped between the two states, and the editor text limit follows the
        /// SVIP flag. Uses workSpace, so it must not run before MainWindow_Loaded.
        /// </summary>
        public async void ChangeLoginStatus()
        {
            if (UserInfo.GetSettingString("userId") != null && "" != UserInfo.GetSettingString("userId"))
            {
                loginBtnShow.Content = "Collapsed";
                loginBtnShow.Tag = "Visible";
                // A stored local image path gives both the user name and the avatar; without one,
                // the phone number is shown with a default remote image.
                if (UserInfo.GetSettingString("localUserImage") != null && "" != UserInfo.GetSettingString("localUserImage"))
                {
                    userName.Content = UserInfo.GetSettingString("userName");
                    userImage.ImageSource = new BitmapImage(new Uri(UserInfo.GetSettingString("localUserImage")));
                }
                else
                {
                    userName.Content = UserInfo.GetSettingString("telephone");
                    userImage.ImageSource = new BitmapImage(new Uri("https://cdn.app.example/image/touxiang2.png"));
                }
                if ("1" == UserInfo.GetSettingString("isinsvip"))
                {
                    workSpace.ChangeTextMaxLength("1");
                }
                else
                {
                    workSpace.ChangeTextMaxLength("0");
                }
            }
            else
            {
                loginBtnShow.Content = "Visible";
                loginBtnShow.Tag = "Collapsed";
                workSpace.ChangeTextMaxLength("0");
            }
            // Runs after every login state change, so VIP end time changes from a fresh login get
            // reported.
            Ad();
        }

        /// <summary>
        /// Each Show is paired with its Close; showing the same overlay twice without closing it
        /// adds the same adorner to the layer a second time.
        /// </summary>
        public void ShowLoadingLogin()
        {
            adornerLayer.Add(adornerLoadingLogin);
        }

        public void CloseLoadingLogin()
        {
            adornerLayer.Remove(adornerLoadingLogin);
        }

        public void ShowLoadingSynth()
        {
            adornerLayer.Add(adornerLoadingSynth);
        }

        public void CloseLoadingSynth()
        {
            adornerLayer.Remove(adornerLoadingSynth);
        }

        public void ShowLoadingMP4()
        {
            adornerLayer.Add(adornerLoadingMP4);
        }

        public void CloseLoadingMP4()
        {
            adornerLayer.Remove(adornerLoadingMP4);
        }

        public void ShowLoadingUpload()
        {
            adornerLayer.Add(adornerLoadingUpload);
        }

        public void CloseLoadingUpload()
        {
            adornerLayer.Remove(adornerLoadingUpload);
        }

        public void ShowLoadingSave()
        {
            adornerLayer.Add(adornerLoadingSave);
        }

        public void CloseLoadingSave()
        {
            adornerLayer.Remove(adornerLoadingSave);
        }

        public void ShowLoading()
        {
            adornerLayer.Add(adornerLoading);
        }

        public void CloseLoading()
        {
            adornerLayer.Remove(adornerLoading);
        }

        public void ShowSynth()
        {
            adornerLayer.Add(adornerSynth);
        }

        public void CloseSynth()
        {
            adornerLayer.Remove(adornerSynth);
        }

        /// <summary>
        /// Always shows the overlay. Then "1" selects the first tab and refreshes the user data,
        /// "2" and "4" select their tabs, and any other value, including the default "", leaves the
        /// tab as it is.
        /// </summary>
        public void ShowUserInfo(string menu = "")
        {
            adornerLayer.Add(adornerUserInfo);
            if ("1" == menu)
            {
                userInfoView.RadioButton1_Checked(null, null);
                userInfoView.FlushUserInfo();
            }
            if ("2" == menu)
            {
                userInfoView.RadioButton2_Checked(null, null);
            }
            if ("4" == menu)
            {
                userInfoView.RadioButton4_Checked(null, null);
            }
        }

        public void CloseUserInfo()
        {
            adornerLayer.Remove(adornerUserInfo);
        }

        public void ShowUpdate_Mandatory()
        {
            adornerLayer.Add(adornerUpdateMandatory);
        }

        public void CloseUpdate_Mandatory()
        {
            adornerLayer.Remove(adornerUpdateMandatory);
        }

        public void CloseWindow()
        {
            Close();
        }

        public void ShowWindow()
        {
            Show();
        }

        public void CloseCutVideoPlayer()
        {
            cutAudio.Playing(null, null);
        }

        public void ShowDubbingAnchor()
        {
            adornerLayer.Add(adornerDubbingAnchor);
        }

        public void CloseDubbingAnchor()
        {
            adornerLayer.Remove(adornerDubbingAnchor);
        }

        public void ShowBackgroundMusic()
        {
            adornerLayer.Add(adornerBackgroundMusic);
        }

        public void CloseBackgroundMusic()
        {
            adornerLayer.Remove(adornerBackgroundMusic);
        }

        private void ShowUserInfo1(object sender, RoutedEventArgs e)
        {
            ShowUserInfo("1");
        }

        private void ShowUserInfo2(object sender, RoutedEventArgs e)
        {
            ShowUserInfo("2");
        }

        /// <summary>
        /// Opens the tab chosen by "4".
        /// </summary>
        private void ShowUserInfo3(object sender, RoutedEventArgs e)
        {
            ShowUserInfo("4");
        }

        /// <summary>
        /// Empties the stored account and VIP fields and then runs ChangeLoginStatus, so the header
        /// and the text limit are redrawn from those settings.
        /// </summary>
        public void LoginOut(object sender, RoutedEventArgs e)
        {
            UserInfo.UpdateSettingString("userid", "");
            UserInfo.UpdateSettingString("vipendtime", "");
            UserInfo.UpdateSettingString("vipStatus", "");
            UserInfo.UpdateSettingString("svipendtime", "");
            UserInfo.UpdateSettingString("isinsvip", "");
            UserInfo.UpdateSettingString("upsvipmonths", "");
            UserInfo.UpdateSettingString("viptextnum", "");
            UserInfo.UpdateSettingString("freetextnum", "");
            UserInfo.UpdateSettingString("viptextsize", "");
            UserInfo.UpdateSettingString("freetextsize", "");
            UserInfo.UpdateSettingString("userImage", "");
            UserInfo.UpdateSettingString("userName", "");
            UserInfo.UpdateSettingString("localUserImage", "");
            ChangeLoginStatus();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // The modifiers must equal Control exactly, so Ctrl+Shift+S does not save.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.S)
            {
                UserInfo.UpdateSettingString("text", workSpace.text.Text);
            }
        }
    }
}
