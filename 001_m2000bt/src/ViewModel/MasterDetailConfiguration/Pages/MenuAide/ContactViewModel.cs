/*
 * Backs the contact screen. Each of its four commands shows a single alert carrying one piece of
 * contact information, with a blank message and an OK button, instead of opening a mail, phone,
 * map or browser app.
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
    public class ContactVwMdl : BaseMenuVwMdl
    {
        private const int _numTelephone = 490325890;

        public ContactVwMdl() : base()
        {
            EmailCommand = new Command(async () => { await sendEmail(); });
            CallCommand = new Command(async () => { await appelNumero(); });
            MapCommand = new Command(async () => { await openMap(); });
            WebCommand = new Command(async () => { await openWebSite(); });
        }
        public Command EmailCommand { get; set; }
        /// <summary>
        /// Awaiting the alert means the task completes only when the user dismisses it.
        /// </summary>
        public async Task sendEmail()
        {
            await Application.Current.MainPage.DisplayAlert("info@vendor.example", " ", "OK");
            await Task.Delay(1);
        }
        public Command CallCommand { get; set; }
        /// <summary>
        /// Unlike the other three, this method has no trailing one-millisecond delay; the awaited
        /// alert is its only step.
        /// </summary>
        public async Task appelNumero()
        {
            await Application.Current.MainPage.DisplayAlert("+33 0 00 00 00 00", " ", "OK");
        }
        public Command MapCommand { get; set; }
        public async Task openMap()
        {
            await Application.Current.MainPage.DisplayAlert("1 Rue Exemple, 00000 Ville", " ", "OK");
            await Task.Delay(1);
        }
        public Command WebCommand { get; set; }
        public async Task openWebSite()
        {
            await Application.Current.MainPage.DisplayAlert("WWW.VENDOR.EXAMPLE", " ", "OK");
            await Task.Delay(1);
        }
    }
}
