/*
 * Hosts an ad view inside a Popup. Create subscribes the close handler, calls Load to pass the
 * credentials to the ad view and start loading, then positions and opens the popup. Releasing the
 * pointer on one canvas raises PopupClose, whose static handler finds the popup through Tag and
 * closes it, while the other canvas launches an external web page.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace MidaTia
{
    public sealed partial class BannerPopup : UserControl
    {
        public BannerPopup()
        {
            this.InitializeComponent();            
        }

        /// <summary>
        /// Raises PopupClose with null event args; the shared handler only reads the sender.
        /// </summary>
        private void Canvas_PointerReleased(object sender, PointerRoutedEventArgs e)
        {
            if (PopupClose != null)
                PopupClose(this, null);
        }

        private async void Canvas_PointerReleased_1(object sender, PointerRoutedEventArgs e)
        {
            await Windows.System.Launcher.LaunchUriAsync(new Uri("http://www.adserver.example/welcome.php?vid=winsdklink"));
        }

     
        public void Load(string appkey, string appsecret)
        {
            adview.AppKey = appkey;
            adview.AppSecret = appsecret;
            adview.LoadByPopup();
        }

        public event RoutedEventHandler PopupClose;

        public static Popup Create(Popup popup, string appkey,string appsecret)
        {
            popup.AllowDrop = true;
            BannerPopup bannerPopup = new BannerPopup();
            // The handler is static and reaches its popup through Tag, so it needs no captured
            // reference to the popup.
            bannerPopup.PopupClose += bannerPopup_PopupClose;
            bannerPopup.Load(appkey, appsecret);
            popup.Child = bannerPopup;
            bannerPopup.Tag = popup;
            // Example: a 1366×768 window gives a vertical offset of 384 − 155 = 229 and a
            // horizontal offset of 683 − 168 = 515.
            popup.VerticalOffset = Window.Current.Bounds.Height / 2 - 155;
            popup.HorizontalOffset = Window.Current.Bounds.Width / 2 - 168;
            popup.IsOpen = true;
            return popup;
        }

        static void bannerPopup_PopupClose(object sender, RoutedEventArgs e)
        {
            BannerPopup bannerPopup = sender as BannerPopup;
            if (bannerPopup == null)
                return;
            // Tag was set to the hosting popup in Create; a control without that Tag is left open.
            Popup popup = bannerPopup.Tag as Popup;
            if (popup == null)
                return;
            popup.IsOpen = false;
        }
    }
}
