/*
 * Backs the help menu. It offers commands to open the product manual, show build and screen
 * details, and exit the app after confirmation. Each command wraps an async method. The methods
 * with no other await end with a one-millisecond delay so they still return an awaited task.
 */
using m2000bt.Model;
using m2000bt.Model.Constantes;
using m2000bt.Model.Interface;
using m2000bt.Model.ObjetModifie;
using m2000bt.ViewModel._Base;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuAide
{
    public class AideVwMdl : BaseMenuVwMdl
    {
        public AideVwMdl() : base()
        {
            OpenNoticeAppCommand = new Command(async () => { await openPdfNoticeApp(); });
            ExitCommand = new Command(async () => { await ExitApp(); });
            OpenHardwareAppCommand = new Command(async () => { await openPdfNoticeHard(); });
            OpenNoticeVersion = new Command(async () => { await openVersion(); });
        }

        public Command ExitCommand { get; set; }
        /// <summary>
        /// The question joins two localized strings and " ?". Only a yes answer closes the app
        /// through the platform service.
        /// </summary>
        public async Task ExitApp()
        {
            var answer = await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question00 + FicLangue.S_Question85 + " ?", FicLangue.S_OUI, FicLangue.S_NON);
            if (answer)
            {
                DependencyService.Get<InterfaceFichierManipulation>().closeApplication();
            }
        }

        public Command OpenNoticeAppCommand { get; set; }
        /// <summary>
        /// Passes the document address to the platform, which opens it outside the app.
        /// </summary>
        public async Task openPdfNoticeApp()
        {
            Device.OpenUri(
                        new Uri("http://www.vendor.example/upload/documentation/ISM2000-BT_EU.pdf")
                        );
            await Task.Delay(1);
        }
        public Command OpenNoticeVersion { get; set; }
        /// <summary>
        /// The alert title is the platform build version. The body starts with the screen width and
        /// height, for example "X 1080 Y 1920", and adds the stored firmware version only while a
        /// device is connected.
        /// </summary>
        public async Task openVersion()
        {
            string thedevice = DependencyService.Get<InterfaceFichierManipulation>().getbuildVersion();
            string thefirmware = "X " + App.ScreenWidth.ToString() + " Y " + App.ScreenHeight.ToString() + "\r\n";
            if (_sessionBle._isDeviceConnected)
            {
                thefirmware = thefirmware + "FIRMWARE M2000BT " + _sessionUser._m2000firmwareversion;
            }     
            await Application.Current.MainPage.DisplayAlert(thedevice, thefirmware, "OK");
            await Task.Delay(1);
        }
        public Command OpenHardwareAppCommand { get; set; }
        /// <summary>
        /// Opens the same document as openPdfNoticeApp.
        /// </summary>
        public async Task openPdfNoticeHard()
        {
            Device.OpenUri(
                        new Uri("http://www.vendor.example/upload/documentation/ISM2000-BT_EU.pdf")
                        );
            await Task.Delay(1);
        }
    }
}
