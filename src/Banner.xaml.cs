/*
 * A XAML user control that shows ads in a WebView. Load or LoadByPopup picks a size and ad type,
 * and RequestMethod fetches a list of ads and takes its first item. ViewAdItem then sizes the
 * control and either renders an image link as HTML or navigates to a third-party address. When the
 * page's DOM is ready, scrolling is hidden, an impression is reported, and RefreshBegin shows the
 * next queued item after next_time seconds, or calls Load once the queue is empty. Leaving the ad
 * page and script notifications open the link externally and report a click.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.ApplicationModel.Core;
using System.Runtime.Serialization.Json;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Data.Json;
using Windows.System;
using Windows.Foundation.Collections;
using Windows.Security.Authentication.Web;

namespace MidaTia
{
    public sealed partial class BannerControl : UserControl, IBannerClass
    {
        /// <summary>
        /// Ad type sent to AdAccessMethod; Load derives it from AdStyle unless LoadByPopup has
        /// already set it to Popup.
        /// </summary>
        AdType type;
        /// <summary>
        /// Ads still waiting to be shown from the last successful request; RequestMethod and
        /// RefreshBegin take items from the front.
        /// </summary>
        AdAccessListResponse response;
        /// <summary>
        /// The ad on display; the WebView handlers, OpenUrl and RefreshBegin read its type,
        /// identifier, addresses and next_time.
        /// </summary>
        AdAccessResponse responseItem;
        /// <summary>
        /// Set while Load awaits RequestMethod, so overlapping Load calls return at once.
        /// </summary>
        bool isload = false;

        /// <summary>
        /// Handlers are attached before any content loads, and the control stays collapsed until
        /// Load or LoadByPopup makes it visible.
        /// </summary>
        public BannerControl()
        {
            type = AdType.TransverseBanner;
            this.InitializeComponent();
            this.ContentWebView.ScriptNotify += ContentWebView_ScriptNotify;
            this.ContentWebView.ContentLoading += ContentWebView_ContentLoading;
            this.ContentWebView.NavigationStarting += ContentWebView_NavigationStarting;
            this.ContentWebView.DOMContentLoaded += ContentWebView_DOMContentLoaded;
            ShowType(true);
            this.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Every new load hides the WebView behind body_mask until DOMContentLoaded reveals it
        /// again.
        /// </summary>
        private void ContentWebView_ContentLoading(WebView sender, WebViewContentLoadingEventArgs args)
        {
            ShowType(true);
        }

        private void ContentWebView_DOMContentLoaded(WebView sender, WebViewDOMContentLoadedEventArgs args)
        {
            StringBuilder builder = new StringBuilder();
            if (responseItem != null)
            {
                // Third-party pages are scrolled to a fixed offset before display, with one offset
                // for popups and another for all other types.
                if (responseItem.ad_resource == AdResource.ThirdPartyAds)
                {
                    if (responseItem.ad_type == AdType.Popup)
                    {
                        builder.Append(@"window.scrollTo(695,5);");
                    }
                    else
                    {
                        builder.Append(@"window.scrollTo(560,20);");
                    }
                }
            }
            // The scripts hide scrollbars and block text selection, and are joined into one string
            // that is passed to eval.
            builder.Append(@"document.documentElement.style.overflow = 'hidden'; ");
            builder.Append(@"document.body.onselectstart=function(){return false;}");
            EvalScript(new string[] { builder.ToString() });
            ShowType(false);
            // The impression is reported, then the next ad is scheduled next_time seconds ahead.
            AdShowMethod.Request(AppKey, AppSecret, (int)responseItem.ad_type, responseItem.identifier, (int)responseItem.ad_resource);
            RefreshBegin(responseItem.identifier, responseItem.next_time);//刷新
        }

        /// <summary>
        /// Only the ad's own address may load inside the WebView. Any other navigation, such as
        /// clicking the link in the HTML built by LoadHtml, is cancelled and handed to OpenUrl. A
        /// null Uri is let through.
        /// </summary>
        private void ContentWebView_NavigationStarting(WebView sender, WebViewNavigationStartingEventArgs args)
        {
            if (args.Uri != null)
            {
                if (args.Uri != new Uri(responseItem.address))
                {
                    args.Cancel = true;
                    OpenUrl(args.Uri);
                }
            }
        }

        /// <summary>
        /// Any window.external.notify call from the page counts as a click on the current ad's
        /// hyperlink.
        /// </summary>
        private void ContentWebView_ScriptNotify(object sender, NotifyEventArgs e)
        {
            OpenUrl(new Uri(responseItem.hyperlink));
        }

        private void EvalScript(string[] script)
        {
            ContentWebView.InvokeScript("eval", script);
        }

        /// <summary>
        /// Tapping the trademark panel opens a fixed page in the default handler and reports no ad
        /// click.
        /// </summary>
        private void StackPanel_PointerReleased(object sender, PointerRoutedEventArgs e)
        {
            Launcher.LaunchUriAsync(new Uri(@"http://www.sample-ads.example/welcome.php?vid=winsdklink"));
        }

        /// <summary>
        /// 异步刷新
        /// </summary>
        /// <param name="identifier"></param>
        /// <param name="time"></param>
        private void RefreshBegin(string identifier, int time)
        {
            // Storing the identifier before the delay lets a later call take over. For example, if
            // ad A schedules a 30 s refresh and ad B calls RefreshBegin at 10 s, then at 30 s A's
            // callback sees B's identifier and returns.
            nowRefreshBegin_identifier = identifier;//用于竞争
            this.Dispatcher.RunAsync(CoreDispatcherPriority.Normal, async () =>
            {
                // time is in seconds, so a next_time of 15 waits 15000 ms.
                await Task.Delay(time * 1000);
                if (nowRefreshBegin_identifier != identifier)
                {
                    return;
                }
                // The next ad comes from the remaining list while it has items, under a lock on
                // the list object. Otherwise Load fetches a fresh list.
                if (response != null)
                {
                    lock (response)
                    {
                        if (response != null && response.list.Count > 0)
                        {
                            responseItem = response.list[0];
                            response.list.RemoveAt(0);
                            ViewAdItem();
                            return;
                        }
                    }
                }
                Load();//重新获取所有数据
            });
        }

        /// <summary>
        /// 加载视图
        /// </summary>
        /// <param name="isLoding">是否正在广告加载中</param>
        private void ShowType(bool isLoding)
        {
            // true shows the loading mask instead of the WebView, and false swaps them back.
            if (isLoding)
            {
                ContentWebView.Visibility = Visibility.Collapsed;
                body_mask.Visibility = Visibility.Visible;
            }
            else
            {
                ContentWebView.Visibility = Visibility.Visible;
                body_mask.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The click is reported only after the launch completes, and it is reported for whichever
        /// item is current at that moment.
        /// </summary>
        async void OpenUrl(Uri url)
        {
            await Launcher.LaunchUriAsync(url);
            AdClickMethod.Request(AppKey, AppSecret, (int)responseItem.ad_type, responseItem.identifier, (int)responseItem.ad_resource);
        }

        private void SetSize(int height, int width)
        {
            // Keeps the control, WebView, body and mask the same size; the width is also applied
            // to TitleGrid.
            this.Height = ContentWebView.Height = body.Height = body_mask.Height = height;
            this.Width = ContentWebView.Width = body.Width = body_mask.Width = TitleGrid.Width = width;
        }

        private async Task RequestMethod()
        {
            // The request's start time is recorded so that, after the await, a result is dropped
            // if another RequestMethod call began in the meantime.
            DateTime date = DateTime.Now;
            nowRequestTime = date;
            var res = await AdAccessMethod.Request(type, AppKey, AppSecret);
            if (date != nowRequestTime)
            {
                return;
            }
            // A null, failed or empty result raises BannerError, with default args when res is
            // null. The code then calls Load if no list was ever received, or otherwise
            // reschedules the current ad's refresh.
            if (res == null || res.RequestOk == false || res.list == null || res.list.Count <= 0)
            {
                if (BannerError != null)
                {
                    BannerError(this, res != null ? res.ErrorType : default(BannerErrorArgs));//没有广告了需要刷新下
                }
                if (this.response == null)
                {
                    Load();
                }
                else
                {
                    RefreshBegin(responseItem.identifier, responseItem.next_time);
                }

                return;
            }
            // The new list replaces the old one. Its first item is removed and shown, and the rest
            // are served one by one by RefreshBegin.
            if (this.response != null)
            {
                lock (this.response)
                {
                    this.response = res;
                    responseItem = this.response.list[0];
                    this.response.list.RemoveAt(0);
                }
            }
            else
            {
                this.response = res;
                responseItem = this.response.list[0];
                this.response.list.RemoveAt(0);
            }
            ViewAdItem();
        }

        private void ViewAdItem()
        {
            // Sizes are (height, width); for example, Popup is 280 tall and 336 wide. Unknown
            // types keep the current size.
            switch (responseItem.ad_type)
            {
                case AdType.Popup:
                    SetSize(280, 336);
                    break;
                case AdType.TransverseBanner:
                    SetSize(60, 468);
                    break;
                case AdType.VerticalBanner:
                    SetSize(580, 120);
                    break;
                case AdType.MinTransverseBanner:
                    SetSize(60, 234);
                    break;
                default:
                    break;
            }
            // General ads wrap the image address in a link page sized to the control, and
            // third-party ads load their address directly. Other resource values leave the WebView
            // unchanged.
            switch (responseItem.ad_resource)
            {
                case AdResource.GeneralAdvertising:
                    LoadHtml(responseItem.address, (int)this.Height, (int)this.Width, responseItem.hyperlink);
                    break;
                case AdResource.ThirdPartyAds:
                    LoadToUrl(responseItem.address);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets type to Popup for good, so later Load calls keep the 280×336 popup size instead of
        /// reading AdStyle. This path does not check or set isload.
        /// </summary>
        internal async void LoadByPopup()
        {
            this.Visibility = Visibility.Visible;
            SetSize(280, 336);
            type = AdType.Popup;
            await RequestMethod();
        }

        /// <summary>
        /// 普通页面展示都用这个方法
        /// </summary>
        /// <param name="imgurl"></param>
        /// <param name="height"></param>
        /// <param name="width"></param>
        private void LoadHtml(string imgurl, int height, int width, string hyperlink)
        {
            // A minimal page whose body matches the control size. Clicking its link raises
            // NavigationStarting, which sends the link to OpenUrl.
            string html = $@"
<html>
<body style='margin:0;padding:0;height:{height}px;width:{width}px'>
    <a  href='{hyperlink}'>
<img src='{imgurl}' /></a>
</body>
</html> ";
            this.ContentWebView.NavigateToString(html);
        }

        /// <summary>
        /// 导航到URL
        /// </summary>
        /// <param name="url"></param>
        private void LoadToUrl(string url)
        {
            // The mask is shown again so a partly loaded external page stays hidden until
            // DOMContentLoaded.
            ShowType(true);
            this.ContentWebView.Navigate(new Uri(url));
        }

        #region 基础属性

        /// <summary>
        /// AdStyle is read only when Load runs, and its change callback is empty, so a new style
        /// takes effect on the next Load.
        /// </summary>
        private static readonly DependencyProperty AdStyleProperty = DependencyProperty.Register("AdStyle", typeof(BannerStyle), typeof(BannerControl), new PropertyMetadata(BannerStyle.Transverse, OnAdStyleChanged));
        public BannerStyle AdStyle { get { return (BannerStyle)GetValue(AdStyleProperty); } set { SetValue(AdStyleProperty, value); } }
        private static void OnAdStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sent with every access, show and click request. The change callback throws when the
        /// value is set to null or empty.
        /// </summary>
        private static readonly DependencyProperty AppKeyProperty = DependencyProperty.Register("AppKey", typeof(string), typeof(BannerControl), new PropertyMetadata("", OnAppKeyChanged));
        public string AppKey { get { return (string)GetValue(AppKeyProperty); } set { SetValue(AppKeyProperty, value); } }
        private static void OnAppKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BannerControl)
            {
                BannerControl banner = (BannerControl)d;
                if (string.IsNullOrEmpty(banner.AppKey))
                {
                    throw new System.Exception("AppKey can not be null! set in xaml AppKey!");
                }
            }
        }

        private static readonly DependencyProperty AppSecretProperty = DependencyProperty.Register("AppSecret", typeof(string), typeof(BannerControl), new PropertyMetadata("", OnAppSecretChanged));
        public string AppSecret { get { return (string)GetValue(AppSecretProperty); } set { SetValue(AppSecretProperty, value); } }
        private static void OnAppSecretChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BannerControl)
            {
                BannerControl banner = (BannerControl)d;
                if (string.IsNullOrEmpty(banner.AppSecret))
                {
                    throw new System.Exception("AppSecret can not be null! set in xaml AppSecret!");
                }
            }
        }
        #endregion 基础属性

        public async void Load()
        {
            if (isload)
            {
                return;
            }
            isload = true;
            // Unless the type is Popup, AdStyle chooses both the size and the ad type. An
            // unrecognized style keeps the previous size and type.
            if (type != AdType.Popup)
            {
                switch (AdStyle)
                {
                    case BannerStyle.Transverse:
                        SetSize(60, 468);
                        type = AdType.TransverseBanner;
                        break;
                    case BannerStyle.Vertical:
                        SetSize(580, 120);
                        type = AdType.VerticalBanner;
                        break;
                    case BannerStyle.MinTransverse:
                        SetSize(60, 234);
                        type = AdType.MinTransverseBanner;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                SetSize(280, 336);
            }
            this.Visibility = Visibility.Visible;
            await RequestMethod();
            // Cleared only after the request has been awaited, so a later Load can run again.
            isload = false;
        }

        /// <summary>
        /// Raised when a request fails or returns no ads.
        /// </summary>
        public event EventHandler<BannerErrorArgs> BannerError;

        /// <summary>
        /// Identifier of the latest scheduled refresh, compared by pending refresh callbacks.
        /// </summary>
        string nowRefreshBegin_identifier;
        /// <summary>
        /// Start time of the latest RequestMethod call, compared after its await.
        /// </summary>
        private DateTime nowRequestTime;
        private void StackPanel_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            // Pointer enter and exit switch the trademark background between two shades of gray as
            // hover feedback.
            Trademark.Background = new SolidColorBrush(ColorHelp.HtmlToColor("#FFD4D4D4"));
        }

        private void StackPanel_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            Trademark.Background = new SolidColorBrush(ColorHelp.HtmlToColor("#FFE2E1E1"));
        }
    }
}
